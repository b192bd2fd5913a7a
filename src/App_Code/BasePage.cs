using System;

namespace Base
{
    /// <summary>
    /// Base of the product's pages.
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        protected virtual void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the message to the user in an alert.
        /// </summary>
        protected void Message(string message)
        {
            ClientScript.RegisterStartupScript(GetType(), "Message", "alert('" + message + "');", true);
        }
    }
}
