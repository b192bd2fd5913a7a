/*
 * Drives the locally running site over HTTP as a browser would, so tests can click through pages
 * and check both the HTML and the database. A single HttpClient with a cookie container carries
 * the session from request to request. Get loads a page and remembers its path, and Send stores
 * every response in Url and Html. Post rebuilds the form from that stored Html, so it needs a Get
 * first. The other helpers scrape the last Html with regular expressions, and Db reads the test
 * database directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using MySqlConnector;

// Drives the running site as a browser would: one session, the form posted back with its state.
public class Browser
{
    public const string Site = "http://127.0.0.1:8017/";
    /// <summary>
    /// The cookie container keeps the session cookie, so later requests share the server-side
    /// session.
    /// </summary>
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new System.Uri(Site) };
    string path;
    public string Html;
    public string Url;

    public string Get(string to)
    {
        path = to;
        return Send(client.GetAsync(to).Result);
    }

    // Posts the form as it stands, with the changes (null takes a field out, as an unticked box), for the control that posts back.
    public string Post(string target, Dictionary<string, string> changes = null, string argument = "")
    {
        // Fields reads the last response, so each Post starts from the state the previous page
        // returned.
        var form = Fields();
        foreach (var change in changes ?? new Dictionary<string, string>())
        {
            if (change.Value == null) form.Remove(change.Key); else form[change.Key] = change.Value;
        }
        form["__EVENTTARGET"] = target;
        form["__EVENTARGUMENT"] = argument;
        // Posts back to the path given to Get, not to Url, which may differ after a redirect.
        return Send(client.PostAsync(path, new FormUrlEncodedContent(form)).Result);
    }

    string Send(HttpResponseMessage response)
    {
        Url = response.RequestMessage.RequestUri.ToString();
        Html = response.Content.ReadAsStringAsync().Result;
        // Html is the assertion message, so a failing test shows the error page.
        Xunit.Assert.True(response.IsSuccessStatusCode, Html);
        return Html;
    }

    static string Attr(string tag, string name)
    {
        // Matches only double-quoted attributes preceded by whitespace; for value="a&amp;b" it
        // returns "a&b", and null if the attribute is absent.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    public Dictionary<string, string> Fields()
    {
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
            // Disabled fields are left out, since a browser does not submit them.
            if (name == null || tag.Contains("disabled=")) continue;
            if (type == "radio" || type == "checkbox")
            {
                // Unticked boxes send nothing, and a ticked box without a value sends "on".
                if (tag.Contains("checked=")) form[name] = Attr(tag, "value") ?? "on";
            }
            else if (type != "submit") form[name] = Attr(tag, "value") ?? "";
        }
        foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(m.Groups[2].Value, "<option[^>]*>").Select(o => o.Value).ToList();
            // With no selected option, the first option counts as chosen.
            var chosen = options.FirstOrDefault(o => o.Contains("selected=")) ?? options.FirstOrDefault();
            if (chosen != null && !m.Groups[1].Value.Contains("disabled=")) form[Attr(m.Groups[1].Value, "name")] = Attr(chosen, "value");
        }
        foreach (Match m in Regex.Matches(Html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
        {
            // A newline right after the opening tag is dropped, as HTML parsing drops it.
            form[Attr(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
        }
        return form;
    }

    /// <summary>
    /// Null when the form has no such field.
    /// </summary>
    public string Field(string name) => Fields().GetValueOrDefault(name);

    /// <summary>
    /// Each message ends at its first apostrophe.
    /// </summary>
    public List<string> Alerts() => Regex.Matches(Html, "alert\\('([^']*)'").Select(m => m.Groups[1].Value).ToList();

    public string Tag(string id) => Regex.Match(Html, "<[^>]*id=\"" + id + "\"[^>]*>").Value;

    // The texts of the elements with the id, or in grid rows with ids such as grv_EmpDetails_ctl02_lbl_EmpId_0.
    public List<string> Texts(string id) => Regex.Matches(Html, "id=\"([^\"]*_)?" + id + "(_\\d+)?\"[^>]*>([^<]*)<").Select(m => WebUtility.HtmlDecode(m.Groups[3].Value)).ToList();

    // The grid's row boxes, and the names of the ticked ones.
    public List<string> RowBoxes() => Regex.Matches(Html, "<input[^>]*deletethis[^>]*>").Select(m => m.Value).ToList();

    public List<string> Ticked() => RowBoxes().Where(t => t.Contains("checked=")).Select(t => Attr(t, "name")).ToList();

    // The rows of the query, columns joined with '|'; the values go in as @p0, @p1, ...
    public static List<string> Db(string sql, params object[] values)
    {
        using var con = new MySqlConnection("Server=127.0.0.1;Port=3317;Database=emailschedule;User ID=root");
        con.Open();
        var cmd = new MySqlCommand(sql, con);
        // The first value becomes @p0, the second @p1, and so on.
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
        using var reader = cmd.ExecuteReader();
        var rows = new List<string>();
        while (reader.Read()) rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => System.Convert.ToString(reader[i]))));
        return rows;
    }
}
