/*
 * Records one operation run, with its identifiers, timing, status and a list of LogsDetail steps,
 * and stores it as an XML file. WriteXml and LoadXml report errors only on the console and return
 * false or null instead of throwing. The static helpers build the folder a log belongs in from a
 * root and a timestamp. For file-system storage they also create that folder on disk.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class OperationLogs
    {
        public string OperationId { get; set; }
        public string MappingId { get; set; }
        public string MappingName { get; set; }

        // Agent Name 
        public string Agent { get; set; }

        // Agent ID
        public string AgentId { get; set; }
        public string ScheduleId { get; set; }
        public string ScheduleName { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        public OperationStatus Status { get; set; }

        /// <summary>
        /// A public field, so XmlSerializer writes it along with the properties. The constructor
        /// makes it an empty list rather than null.
        /// </summary>
        public List<LogsDetail> OperationList;

		// Iterator Process -----------------------------
		public string InputMappingID { get; set; } = "";

		public string TargetMappingID { get; set; } = "";

		public string TargetMappingName { get; set; } = "";


		public string ScheduleGroupID { get; set; } = "";
		public string MappingGroupID { get; set; } = "";

        string _agentName;
        /// <summary>
        /// Falls back to Agent when no name was set, and an empty string also counts as not set.
        /// </summary>
        public string AgentName
        {
            get
            {
                if (!string.IsNullOrEmpty(_agentName))
                    return _agentName;

                return Agent;
            }
            set { _agentName = value; }
        }

		public OperationLogs()
        {
            OperationList = new List<LogsDetail>();
        }

        /// <summary>
        /// Makes up to five tries 100 ms apart, and each try rewrites the whole file. The result
        /// tells the caller whether any try succeeded.
        /// </summary>
        public bool WriteXml(string xmlFileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(OperationLogs));
            bool nDone = false;
            int nTry = 0;
            while (!nDone && nTry < 5)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(xmlFileName, false, new UTF8Encoding(false));
                    serializer.Serialize(sw, this);
                    sw.Close();
                    nDone = true;
                }
                catch (Exception ee)
                {
                    nTry++;
                    Console.WriteLine("OperationLogs WriteXml : " + ee.Message);
                    Thread.Sleep(100);
                }
            }
            return nDone;
        }

        /// <summary>
        /// A missing file, unreadable text or a deserialization error all return null.
        /// FileShare.ReadWrite lets the read proceed while another handle has the file open for
        /// writing.
        /// </summary>
        public static OperationLogs LoadXml(string fileName)
        {
            OperationLogs setting = null;
            try
            {
                if (File.Exists(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(OperationLogs));
                    using (FileStream rstr = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (TextReader tr = new StreamReader(rstr, new UTF8Encoding(false)))
                        {
                            StringBuilder content = new StringBuilder();
                            string l;
                            while ((l = tr.ReadLine()) != null)
                            {
                                content.AppendLine(l);
                            }
                            TextReader rd2 = new StringReader(content.ToString());
                            setting = (OperationLogs)serializer.Deserialize(rd2);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine("OperationLogs LoadXml : " + ee.Message);
            }
            return setting;
        }

        /// <summary>
        /// Builds root/year/yyyyMMdd/HH, so an hour of 14 ends the path in a folder named 14, and
        /// creates the folder if it is absent.
        /// </summary>
        public static string GetOperatioLogPathHour(string logRootPath, DateTime logOperateDate)
        {
            string targetRoot = Path.Combine(logRootPath, logOperateDate.Year.ToString());
            targetRoot = Path.Combine(targetRoot, logOperateDate.ToString("yyyyMMdd"));
            targetRoot = Path.Combine(targetRoot, logOperateDate.ToString("HH"));

            if (!Directory.Exists(targetRoot))
            {
                Directory.CreateDirectory(targetRoot);
            }
            return targetRoot;
        }

        /// <summary>
        /// File-system storage uses Path.Combine and creates the folder. Any other storage type
        /// gets a slash-separated key built from the same parts, and nothing is created.
        /// </summary>
        public static string GetOperatioLogPathDay(string logRootPath, DateTime logOperateDate, GardetraFileStorageType storageType = GardetraFileStorageType.FileSystem)
        {
            string targetRoot = string.Empty;
            if (storageType == GardetraFileStorageType.FileSystem)
            {
                targetRoot = Path.Combine(logRootPath, logOperateDate.Year.ToString(), logOperateDate.ToString("yyyyMMdd"));
                Directory.CreateDirectory(targetRoot);
            }
            else
            {
                targetRoot = string.Format("{0}/{1}/{2}", logRootPath, logOperateDate.Year, logOperateDate.ToString("yyyyMMdd"));
                // Backslashes become slashes, then one pass of Replace turns each pair of slashes
                // into one. A root of logs\ therefore gives logs/ followed by the year, but three
                // slashes in a row still leave two.
                targetRoot = targetRoot.Replace("\\", "/");
                targetRoot = targetRoot.Replace("//", "/");
            }

            return targetRoot;
        }
    }

    /// <summary>
    /// One step of an operation: when it happened, its kind and its messages.
    /// </summary>
    public class LogsDetail
    {
        public DateTime OperationTime { get; set; }

        public OperationFlag Operation { get; set; }

        public string Message { get; set; }

        public string DetailMessage { get; set; }

        public string ErrorMessage { get; set; }
    }
}
