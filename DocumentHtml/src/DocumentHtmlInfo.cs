/*
 * Plain data holder passed between the two pages and DocumentHtmlController, holding one window's
 * content record.
 */
namespace DocumentHtml
{
    public class DocumentHtmlInfo
    {
        private int _WindowID = 0;
        private int _CacheTime = 0;
        /// <summary>
        /// Content starts as an empty string rather than null, so an unfilled instance reads as "".
        /// </summary>
        private string _Content = "";

        public DocumentHtmlInfo()
        {
        }

        public int WindowID
        {
            get { return _WindowID; }
            set { _WindowID = value; }
        }

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        public int CacheTime
        {
            get { return _CacheTime; }
            set { _CacheTime = value; }
        }

    }
}
