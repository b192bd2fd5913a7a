using System.Collections;
using System.Configuration;
using System.Data;
using System.Web;
using MySqlConnector;

namespace BusinessAccessLayer
{
    public class cls_Common
    {
        /// <summary>
        /// Marks the menu and the page the user is on, for the menu of the site.
        /// </summary>
        public void menu(string menuName, string pageId)
        {
            HttpContext.Current.Session["MenuName"] = menuName;
            HttpContext.Current.Session["MenuPageId"] = pageId;
        }

        /// <summary>
        /// Runs the SQL with the given parameters (names with their @) and returns its result sets.
        /// </summary>
        public static DataSet GetDataSet(string sql, Hashtable parameters)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["EmailSchedule"].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(sql, con))
            {
                foreach (DictionaryEntry p in parameters)
                {
                    cmd.Parameters.AddWithValue((string)p.Key, p.Value);
                }
                new MySqlDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }
    }
}
