/*
 * Shares one dynamic table that supplies the current language's interface text.
 */
namespace Melvenor.ScanApp
{
    /// <summary>
    /// 全局对象：Global.Language.名称 取当前语言的文字
    /// </summary>
    static class Global
    {
        public static readonly dynamic Language = new Ex.Global.LanguageTable();
    }
}
