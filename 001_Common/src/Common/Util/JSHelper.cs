/*
 * Emits client-side JavaScript from ASP.NET pages by registering startup scripts that run when the
 * page loads. The scripts show an alert, an alert followed by a reload or a navigation, a bare
 * navigation, or a call to a named function. Text placed inside quoted script literals goes
 * through JavaScriptStringEncode first. ClientScriptManager keeps one script per type and key, so
 * when calls on the same page share a key, only the first is registered.
 */
using System.Web;
using System.Web.UI;

namespace Common.Util
{
    public class JSHelper
    {
        public JSHelper()
        {
        }

        /// <summary>
        /// 弹出客户端对话框
        /// </summary>
        /// <param name="page"></param>
        /// <param name="msg"></param>
        public static void Alert(Page page, string msg)
        {
            // Escapes quotes and line breaks so msg stays inside the single-quoted literal. Alert
            // and AlertAndFreshPage share the empty key, so any later call of either on the same
            // page is dropped.
            msg = HttpUtility.JavaScriptStringEncode(msg);
            page.ClientScript.RegisterStartupScript(
                page.GetType(), "", "<script>alert('" + msg + "');</script>");
        }

        #region 弹出对话框,并刷新当前页

        public static void AlertAndFreshPage(Page page, string msg)
        {
            msg = HttpUtility.JavaScriptStringEncode(msg);

            page.ClientScript.RegisterStartupScript(
                page.GetType(), "", "<script>alert('" + msg + "');window.location.href=window.location.href;</script>");
        }

        #endregion

        /// <summary>
        /// 执行客户端JS
        /// </summary>
        /// <param name="APage">Page对象</param>
        /// <param name="funName">js函数名</param>
        /// <param name="AValue">value</param>
        public static void RunClientJS(Page APage, string funName, string AValue)
        {
            ClientScriptManager scriptManager = APage.ClientScript;
            // AValue is inserted unencoded as a JavaScript expression, so string values must
            // arrive already quoted: 'x' gives f('x');. The true argument adds the script tags.
            scriptManager.RegisterStartupScript(APage.GetType(), "PopupScript", funName + "(" + AValue + ");", true);
        }

        /// <summary>
        /// 弹出信息并跳转
        /// </summary>
        /// <param name="page"></param>
        /// <param name="message"></param>
        /// <param name="toURL"></param>
        public static void AlertThenRedirect(Page page, string message, string toURL)
        {
            string script = "<script language=javascript>alert('{0}');window.location.href='{1}';</script>";

            // A null message formats as empty text, which gives an empty alert.
            if (message != null)
            {
                message = HttpUtility.JavaScriptStringEncode(message);
            }

            if (!page.ClientScript.IsStartupScriptRegistered(page.GetType(), "AlertThenRedirect"))
            {
                page.ClientScript.RegisterStartupScript(page.GetType(),
                    "AlertThenRedirect", string.Format(script, message, HttpUtility.JavaScriptStringEncode(toURL)));
            }
        }


        /// <summary>
        /// 页面跳转
        /// </summary>
        /// <param name="page"></param>
        /// <param name="url"></param>
        public static void Redirect(Page page, string url)
        {
            string script = "<script language=javascript>window.location.href='{0}';</script>";

            // Shares the AlertThenRedirect key, so whichever of the two methods runs first on a
            // page decides the navigation.
            if (!page.ClientScript.IsStartupScriptRegistered(page.GetType(), "AlertThenRedirect"))
            {
                page.ClientScript.RegisterStartupScript(page.GetType(),
                    "AlertThenRedirect", string.Format(script, HttpUtility.JavaScriptStringEncode(url)));
            }
        }

    }
}
