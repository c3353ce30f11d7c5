using ZENLARIX.Forms;

namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Use adter readfile to view error msg.
    /// </summary>
    public class ReadLogItem : ReportItem
    {
        public ReadLogItem(string message, MessageType type)
            : base(message, type)
        {
        }
    }

    /// <summary>
    /// Log for document reading
    /// </summary>
    public class ReadLog : ReportCollection
    {
        /// <summary>
        /// Single shared log, created on first access; the lazy creation has no locking.
        /// </summary>
        private static ReadLog instance;

        protected ReadLog()
        {

        }

        public static ReadLog Instance
        {
            get
            {
                if (instance != null)
                    return instance;

                instance = new ReadLog();
                return instance;
            }
        }
    }
}
