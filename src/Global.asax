<%@ Application Language="C#" %>
<script runat="server">
    // Stand-in for the product's sign-in: puts into the session the values a signed-in user has, from appSettings.
    void Session_Start(object sender, EventArgs e)
    {
        foreach (string key in System.Configuration.ConfigurationManager.AppSettings)
        {
            Session[key] = System.Configuration.ConfigurationManager.AppSettings[key];
        }
    }
</script>
