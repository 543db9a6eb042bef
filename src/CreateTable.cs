/*
 * Builds empty DataTable schemas for two stored lists: task data as one byte-array column, and
 * proxies as four string columns. The tables are meant to be filled and then saved or loaded
 * through the XML helpers in Public.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace WELVINEX.WebCatcher
{
    /// <summary>
    /// 此类用来生成本项目所需要单的datatable
    /// </summary>
    public class CreateTable
    {
        public CreateTable()
        {
        }
        /// <summary>
        /// 创建采集任务列表的datatable
        /// </summary>
        /// <returns>datatable</returns>
        public static DataTable Task()
        {
            DataTable table = new DataTable("Task");
            DataColumn col1 = new DataColumn("Binary");
            // DataSet.WriteXml writes a byte[] column as base64 text, so binary task data can use
            // the same XML file helpers as the text tables.
            col1.DataType = System.Type.GetType("System.Byte[]");
            table.Columns.Add(col1);
            return table;
        }

        /// <summary>
        /// 创建IP代理列表的DataTable
        /// </summary>
        /// <returns>返回IP代理列表的datatable</returns>
        public static DataTable Proxy()
        {
            // These column names are the ones FillDataFromDataTableToListView reads in lowercase,
            // which DataTable resolves because column lookup falls back to a case-insensitive
            // match.
            DataTable table = new DataTable("Proxy");
            DataColumn colHost = new DataColumn("HOST");
            colHost.DataType = System.Type.GetType("System.String");
            table.Columns.Add(colHost);

            DataColumn colPORT = new DataColumn("PORT");
            colPORT.DataType = System.Type.GetType("System.String");
            table.Columns.Add(colPORT);

            DataColumn colTYPE = new DataColumn("TYPE");
            colTYPE.DataType = System.Type.GetType("System.String");
            table.Columns.Add(colTYPE);

            DataColumn colSTAT = new DataColumn("STAT");
            colSTAT.DataType = System.Type.GetType("System.String");
            table.Columns.Add(colSTAT);
            return table;
        }
    }
}
