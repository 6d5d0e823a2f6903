/*
 * Stores one DocumentHtml row per window id using parameterized SQL through DataFactory. Save
 * counts the matching rows, then updates or inserts. Delete removes rows by window id. LoadContent
 * returns the row's values, or a default record if none exists.
 */
using System;
using System.Data;

using cylaria.Core;

namespace DocumentHtml
{
    public class DocumentHtmlController
    {
        public DocumentHtmlController()
        {
        }

        #region  -------------------------    Methods    --------------------------

        /// <summary>
        /// Only reached from Save, after CheckExist has found no row for the window.
        /// </summary>
        private void Insert(DocumentHtmlInfo doc)
        {
            string sql = "INSERT INTO DocumentHtml (WindowID, Content, CacheTime) VALUES (@WindowID, @Content, @CacheTime)";
            DataParameter[] ps = {
                                      new DataParameter("@WindowID",doc.WindowID),                                   
                                      new DataParameter("@Content",doc.Content),
                                      new DataParameter("@CacheTime",doc.CacheTime),
            };

            DataFactory.Execute(sql, ps);
        }
        private void Update(DocumentHtmlInfo doc)
        {
            // The window id is the lookup key; only the content and cache time change.
            string sql = "UPDATE DocumentHtml SET Content = @Content, CacheTime=@CacheTime WHERE WindowID=@WindowID";
            DataParameter[] ps = {
                                      new DataParameter("@Content",doc.Content),
                                      new DataParameter("@CacheTime",doc.CacheTime),
                                      new DataParameter("@WindowID", doc.WindowID)
                                  };

            DataFactory.Execute(sql, ps);
        }
        private bool CheckExist(int windowID)
        {
            string sql = "SELECT Count(WindowID) FROM  DocumentHtml WHERE WindowID=@WindowID";
            DataParameter p = new DataParameter("@WindowID", windowID); 
            object res = DataFactory.ExecuteScalar(sql, p);
            // A null scalar is treated like a count of zero, so Save falls back to Insert.
            if (res != null && Convert.ToInt32(res) > 0)
            {
                return true;
            }
            return false;
        }
        public void Save(DocumentHtmlInfo doc)
        {
            // The existence check and the write run as two separate commands.
            if (CheckExist(doc.WindowID)) this.Update(doc);
            else this.Insert(doc);
        }
        public void Delete(int windowID)
        {
            string sql = "DELETE FROM  DocumentHtml WHERE WindowID=@WindowID";
            DataParameter p = new DataParameter("@WindowID", windowID);
            DataFactory.Execute(sql, p);
        }
        public DocumentHtmlInfo LoadContent(int windowID)
        {
            // Only the first returned row is read, even if several share the window id.
            string sql = "SELECT * FROM  DocumentHtml WHERE WindowID=@WindowID";
            DataParameter p = new DataParameter("@WindowID", windowID);
            DataTable dt = DataFactory.SelectTable(sql, p);
            DocumentHtmlInfo doc;
            if (dt.Rows.Count > 0)
            {
                doc = new DocumentHtmlInfo();
                doc.CacheTime = Convert.ToInt32(dt.Rows[0]["CacheTime"]);
                doc.Content = dt.Rows[0]["Content"].ToString();
                return doc;
            }
            // With no row, the result has empty content, a cache time of 12*60*60 = 43200, and the
            // requested window id, so DocumentEdit shows a blank editor.
            doc=new DocumentHtmlInfo ();
            doc.WindowID = windowID;
            doc.CacheTime = 12 * 60 * 60;
            return doc;
        }
        #endregion

    }
}
