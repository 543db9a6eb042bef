/*
 * Shared static helpers for the application: checks for IP addresses, numbers and ports; saving
 * and loading single DataTables as XML files; copying proxy rows between DataTables and ListViews;
 * testing whether a proxy can reach a check page; and selecting a ComboBox item by its text. It
 * also holds process-wide values such as data file paths built from the startup folder and a
 * static reference to the main form. The XML helpers work as a pair: SaveDataTableToXML writes a
 * one-table DataSet through CreateXmlFile, and ReadDataTaBleFromXML reads it back through
 * ReadXmlFile.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WELVINEX.WebCatcher.Proxy;

namespace WELVINEX.WebCatcher
{
    /// <summary>
    /// CatchTask.Public derives from this class, so its static helpers can also be reached through
    /// that name.
    /// </summary>
    public class Public
    {
        public string SystemConfigXmlFile = "System.Config";


        /// <summary>
        /// Both values are built once, when the static fields are first initialized, by joining
        /// Program.EXEDate with a fixed suffix.
        /// </summary>
        public static string E_MAIL = Program.EXEDate + "EmailSign";
        public static string QQ = Program.EXEDate + "QQSign";


        /// <summary>
        /// 此路径为绝对路径用来辅助其他路径
        /// </summary>
        public static string systemStartPath = Application.StartupPath;
        /// <summary>
        /// 采集列表XMLFie的路径
        /// </summary>
        public static string TaskDataXmlFile = systemStartPath + "\\Catch_Data\\Catch_" + Program.virsion + ".TaskData";
        /// <summary>
        /// IP代理XMLfile的路径
        /// </summary>
        public static string ProxyDataXmlFile = systemStartPath + "\\Proxy_Data\\Proxy_" + Program.virsion + ".ProxyData";
        /// <summary>
        /// 检测IP是否连通的URL
        /// </summary>
        public static string CheckProxyUrl = "http://www.proxy-check.example/Proxy_List.asp";


        /// <summary>
        /// 保存MainForm的引用，
        /// -------请紧慎使用
        /// -------最好不要调用，否则子菜单中调用将出现null错误
        /// </summary>
        public static MainForm mainForm;


        #region//========================验证方法======================

        /// <summary>
        /// 验证是否为IP地址
        /// </summary>
        /// <param name="input">IP地址</param>
        /// <returns></returns>
        public static bool IsIPAddress(string input)
        {
            string pattern = @"^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$";
            if (Regex.IsMatch(input, pattern))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 判断一个string是不是数字，数字包括浮点
        /// </summary>
        /// <param name="input">需要判断的数字</param>
        /// <returns></returns>
        public static bool IsNumeric(string input)
        {
            // An optional sign, then digits, then an optional fraction with at least one digit:
            // "-3.5" passes, while ".5", "1." and "1e3" fail.
            return Regex.IsMatch(input, @"^[+-]?\d+(\.\d+)?$");
        }
        /// <summary>
        /// 验证一个值是不是整形
        /// </summary>
        /// <param name="input">检测值</param>
        /// <returns></returns>
        public static bool IsInt(string input)
        {

            // Digits only, with at least one non-zero digit, so "0", "-1" and "" fail.
            string pattern = @"^[0-9]*[1-9][0-9]*$";    //要验证号码地址的正则表达式
            if (Regex.IsMatch(input, pattern))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 验证是否是正常的互联网端口号
        /// </summary>
        /// <param name="port">端口号</param>
        /// <returns></returns>
        public static bool IsInternetPort(string port)
        {
            // IsInt runs first and the length check second, so int.Parse only sees at most five
            // digits and cannot overflow. Because IsInt rejects zero, the accepted range is 1 to
            // 65535: "8080" passes, while "65536" and "0" fail.
            if (IsInt(port) && port.Length <= 5 && int.Parse(port) <= 65535)
                return true;
            else
                return false;
        }

        #endregion

        #region//=========================XML / DataTable操作========================
        /// <summary>
        /// 把DataTable中的内容存储到指定路径的XMLFile
        /// 值适合存储单一的DataTable
        /// </summary>
        /// <param name="table">需要保存的DataTable</param>
        /// <param name="path">XMLFile文件路径</param>
        public static void SaveDataTableToXML(DataTable table, string path)
        {
            //创建一个新的DataSet
            DataSet set = new DataSet();
            //把DataTable加入到DataSet中
            set.Tables.Add(table.Copy());
            //把DataTable保存为XML，先写入临时文件，写成功后才替换原文件，写失败时原文件不变
            CreateXmlFile(set, path + ".tmp");
            // File.Move does not overwrite an existing file, so the old file is deleted just
            // before the finished temporary file takes its name.
            if (File.Exists(path))
                File.Delete(path);
            File.Move(path + ".tmp", path);
        }
        /// <summary>
        /// 从一个xml中获取一个DataTable
        /// </summary>
        /// <param name="path">XML文件路径</param>
        /// <returns></returns>
        public static DataTable ReadDataTaBleFromXML(string path)
        {
            // Null covers three cases: no file, a file ReadXmlFile could not parse, or a DataSet
            // with other than exactly one table.
            if (File.Exists(path))
            {
                DataSet ds = ReadXmlFile(path);
                if (ds != null && ds.Tables.Count == 1)
                {
                    // The returned table still belongs to the DataSet read from the file, so
                    // adding it to another DataSet needs a Copy, as SaveDataTableToXML makes.
                    return ds.Tables[0];
                }
                else
                    return null;
            }
            else
                return null;


        }

        /// <summary>
        /// 把存有数据的Dataset存储到XML文档中最终的XML为DataTable存储的XML文件
        /// </summary>
        /// <param name="ds">从DataRow中转换上来的dataset</param>
        /// <returns></returns>
        public static void CreateXmlFile(DataSet ds, string path)
        {

            //创建文件流
            StreamWriter writer = null;
            // Write errors are passed on to the caller after the file is closed.
            try
            {
                // Creates the target folder, such as Catch_Data under the startup path, if it does
                // not exist yet; a folder that already exists is left as it is.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                writer = new StreamWriter(path);
                //将 XML 写入文件
                ds.WriteXml(writer);
                writer.Close();
            }
            catch
            {
                if (writer != null)
                    writer.Close();
                // A bare throw rethrows the original exception with its stack trace, so
                // SaveDataTableToXML stops before touching the existing file.
                throw;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }
        /// <summary>
        /// 读取XML文件通过此方法能返回一个DataSet
        /// </summary>
        /// <param name="path">XML文件路径</param>
        /// <returns></returns>
        public static DataSet ReadXmlFile(string path)
        {
            try
            {
                DataSet ds = new DataSet();
                XmlReaderSettings settings = new XmlReaderSettings();
                // With DTD processing prohibited, a file that contains a DTD makes the reader
                // throw, and the catch turns that into a null result.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                using (XmlReader reader = XmlReader.Create(path, settings))
                    ds.ReadXml(reader);
                return ds;
            }
            catch (Exception)
            {
                // Any read error, including a missing or malformed file, is reported only as null,
                // and the cause is not kept.
                return null;
            }

        }
        #endregion//=============================================================================


        #region//========================ListView & dataable========================

        /// <summary>
        /// 把数据从一个datatable中获取出来并填到ListView中
        /// </summary>
        /// <param name="table">需要还去a数据的表格</param>
        /// <param name="lv">需要填加数据的ListView控件</param>
        public static void FillDataFromDataTableToListView(DataTable table, ListView lv)
        {
            // Existing items are cleared first, so the view then shows exactly the table's rows,
            // in table order.
            lv.Items.Clear();
            foreach (DataRow row in table.Rows)
            {
                // The cell order host, port, type, stat must match the order of the ListView's
                // columns.
                string[] cells = new string[]
                    {
                        row["host"].ToString(),
                        row["port"].ToString(),
                        row["type"].ToString(),
                        row["stat"].ToString()};
                ListViewItem item = new ListViewItem(cells);
                lv.Items.Add(item);
            }
        }
        /// <summary>
        /// 从一个listview中获取数据并填入一个DataTable
        /// </summary>
        /// <param name="table">需要填建数据的DataTable表格</param>
        /// <param name="list">数据来源的ListView控件</param>
        /// <returns></returns>
        public static DataTable GetDataFromListViewToDataTable(DataTable table, ListView list)
        {
            // Rows are appended to whatever the table already holds, so a caller who wants only
            // the list's contents passes an empty table such as CreateTable.Proxy().
            foreach (ListViewItem item in list.Items)
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < table.Columns.Count; i++)
                    row[i] = item.SubItems[i].Text;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// 检测一个listView中是不是已经存在一个值
        /// </summary>
        /// <param name="val">需要检测的值</param>
        /// <param name="colIndex">值所在的列</param>
        /// <param name="list">需要检测的列表</param>
        /// <returns></returns>
        public static bool IsRe(string val, int colIndex, ListView list)
        {

            foreach (ListViewItem item in list.Items)
            {
                // The comparison is exact and case-sensitive, and the first match ends the search.
                if (item.SubItems[colIndex].Text == val)
                    return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 检测IP代理是否，可以连接互联网，是的话返回true,否则返回false
        /// </summary>
        /// <param name="host">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="proxyType">IP代理类型</param>
        /// <returns></returns>
        public static bool CheckProxy(string host, string port, string proxyType)
        {
            // Any failure, such as a port that int.Parse rejects, a timeout or an HTTP error
            // status, ends in the catch and returns false.
            try
            {
                // 创建proxy对象
                WebProxy webProxy = new WebProxy(host, int.Parse(port));
                // 绕过本地服务器
                webProxy.BypassProxyOnLocal = true;

                // The check page is requested through the given proxy with a timeout of 5000 ms,
                // so an unresponsive proxy fails within about five seconds.
                WebRequest request = WebRequest.CreateDefault(new Uri(CheckProxyUrl));
                request.Proxy = webProxy;
                //设置超时时长
                request.Timeout = 5000;
                // 创建http连接
                WebResponse response = request.GetResponse();
                // 获取response返回流
                Stream stream = response.GetResponseStream();
                Encoding encoding = Encoding.Default;
                // 建立streamreader对象
                StreamReader reader = new StreamReader(stream, encoding);
                // 读取
                string str = "";
                char[] cs = new Char[256];
                // The body is read in chunks of up to 256 characters until Read returns 0, and the
                // chunks are joined. The whole body must then equal the marker exactly, so
                // whitespace or markup around it gives false.
                int length = reader.Read(cs, 0, 256);
                while (length > 0)
                {
                    string data = new string(cs, 0, length);
                    str += data;
                    length = reader.Read(cs, 0, 256);
                }
                // 关闭响应，释放到代理的连接
                response.Close();
                // 检测页面通过代理返回WebCatcher_OK时代理才可用
                return str == "WebCatcher_OK";
            }
            catch (System.Exception)
            {
                return false;
            }
        }


        #region//======================编辑列表界面中使用==========================   
        /// <summary>
        /// 通过值来设置comboBox的默认值
        /// </summary>
        /// <param name="select">需要设置的comboBox</param>
        /// <param name="deVal">需要设置的下拉列表值</param>
        public static void SetComboBoxDefaultValue(ComboBox select, string deVal)
        {
            // Every item is checked, so with duplicate texts the last match is selected; if
            // nothing matches, the selection stays as it was.
            for (int i = 0; i < select.Items.Count; i++)
                if (select.Items[i].ToString().Equals(deVal))
                    select.SelectedIndex = i;
        }
        /// <summary>
        /// 编辑采集列表，主窗口是面板相对于该层级的坐标
        /// </summary>
        public static Point editCatchTaskPannelLocal;
        #endregion

    }
}
