/*
 * Converts between DataTable objects and comma-separated GB2312 text. ReadCSV builds a table from
 * a file, and the two WriteCSV overloads send a table either to the current HTTP response as a
 * download or to a file. Every data cell goes through formatData, which quotes and escapes values
 * on the way out and reverses this on the way in. Writing turns ASCII commas inside values into
 * full-width commas, so ReadCSV can split each line on plain commas, and reading turns them back.
 * Column names skip this escaping in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;

namespace Common.Util
{
    /// <summary>
    /// CSV操作辅助类
    /// </summary>
    public class CSVhelper
    {
        public CSVhelper()
        {
        }
        /// <summary>
        /// 读取csv文件
        /// </summary>
        /// <param name="strpath">文件路径></param>
        /// <returns>数据集></returns>
        public DataTable ReadCSV(string strpath)
        {
            // The table name is the text after the last backslash up to the last dot, so
            // C:\data\orders.csv gives orders. A file name with no dot makes the second Substring
            // throw.
            string strFileName = strpath.Substring(strpath.LastIndexOf(@"\") + 1);
            string tableName = strFileName.Substring(0, strFileName.LastIndexOf("."));
            int rowcount = 0;
            bool isFirst = true;
         
            string strline;
            string[] aryline;
            DataTable tableresult = new DataTable(tableName);
            DataColumn datacolumn;
            DataRow datarow;
            // Read in GB2312, the encoding WriteCSV writes.
            using (StreamReader objReader = new StreamReader(strpath, Encoding.GetEncoding("gb2312")))
            {
                while ((strline = objReader.ReadLine()) != null)
                {
                    // An odd count of quotes leaves a quoted value open: its line break is part of
                    // the value, so the next line is joined on.
                    string nextLine;
                    while (strline.Count(c => c == '"') % 2 == 1 && (nextLine = objReader.ReadLine()) != null)
                    {
                        strline += Environment.NewLine + nextLine;
                    }
                    // Splitting on every comma works because written values carry no ASCII commas.
                    // Quotes around a field stay attached here and are stripped later by
                    // formatData.
                    aryline = strline.Split(',');
                    if (isFirst == true)
                    {
                        isFirst = false;
                        // The header fixes the column count. Extra fields in a data row are
                        // dropped, and a row with fewer fields makes aryline[j] throw.
                        rowcount = aryline.Length;
                        for (int i = 0; i < aryline.Length; i++)
                        {
                            datacolumn = new DataColumn(aryline[i]);

                            // A repeated header name makes Columns.Add throw.
                            tableresult.Columns.Add(datacolumn);
                        }
                    }
                    else
                    {
                        datarow = tableresult.NewRow();
                        for (int j = 0; j < rowcount; j++)
                        {
                            datarow[j] = formatData(aryline[j],1);
                        }
                        tableresult.Rows.Add(datarow);
                    }
                }
            }
            return tableresult;
        }


        /// <summary>
        /// 写csv文件
        /// </summary>
        /// <param name="tb">待导出的数据集</param>
        public void WriteCSV(DataTable tb)
        {
            string str = "";
            // Needs a live HttpContext. Clearing first keeps output that is already buffered out
            // of the download.
            System.Web.HttpContext.Current.Response.Clear();

            StringWriter strwrite = new StringWriter();
            foreach (DataColumn dc in tb.Columns)
            {
                str += dc.ColumnName + ",";
            }
            // Drops the trailing comma. With no columns, str is empty and Substring throws.
            str = str.Substring(0, str.Length - 1);
            strwrite.WriteLine(str);

            str = "";
            foreach (DataRow dr in tb.Rows)
            {
                foreach (DataColumn dc in tb.Columns)
                {
                    str += formatData(dr[dc].ToString(), 0) + ",";
                }
                str = str.Substring(0, str.Length - 1);

                strwrite.WriteLine(str);
                str = "";
            }

            strwrite.Close();
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition"
                , "attachment; filename=" + System.Web.HttpUtility.UrlEncode(tb.TableName + ".csv", System.Text.Encoding.UTF8));
            System.Web.HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
            System.Web.HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");            
            // Writing the StringWriter sends its ToString text, which can still be read after
            // Close. The GB2312 ContentEncoding above sets the bytes sent, while the file name is
            // URL-encoded as UTF-8.
            System.Web.HttpContext.Current.Response.Write(strwrite);
            System.Web.HttpContext.Current.Response.End();
        }


        /// <summary>
        /// 写csv文件
        /// </summary>
        /// <param name="tb">待导出的数据集</param>
        public void WriteCSV(DataTable tb, string filePath)
        {
            var orderCVSItem = new StringBuilder();

            orderCVSItem.Append(string.Join(",", tb.Columns.OfType<DataColumn>().Select(c => c.ColumnName)));
            orderCVSItem.AppendLine();
            foreach (DataRow dr in tb.Rows)
            {
                var orderCVSItemLine = new List<string>();
                foreach (DataColumn dc in tb.Columns)
                {
                    orderCVSItemLine.Add(formatData(dr[dc].ToString(), 0));
                }
                orderCVSItem.Append(string.Join(",", orderCVSItemLine));
                orderCVSItem.AppendLine();
            }
            // Overwrites any existing file, in the GB2312 encoding that ReadCSV expects.
            using (StreamWriter sr = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312")))
            {
                try
                {
                    sr.Write(orderCVSItem);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        /// <summary>
        /// 规范csv数据格式
        /// </summary>
        /// <param name="str">待规范化的字符串</param>
        /// <param name="isInput">是否入库数据</param>
        /// <returns></returns>
        private string formatData(string str, int isInput)
        {
            // An isInput of 0 escapes a value for writing; any other value unescapes one after
            // reading. Example out: a,"b" has its quotes doubled to a,""b"", is wrapped in quotes
            // because it contains a comma, and then its comma becomes full-width.
            if (isInput == 0)
            {
                str = str.Replace("\"", "\"\"");
                //如果数据中含有逗号，则用双括号将字符串引起来，如果字符串中有双引号，则该双
                //引号必须用另一对双引号进行转义
                if (str.IndexOf(",") >= 0 || str.IndexOf("\"") >= 0 || str.IndexOf("\n") >= 0 || str.IndexOf("\r") >= 0)
                {
                    str = "\"" + str + "\"";
                }
                //如果是入库数据，中文逗号进行转义
                if (str.IndexOf(",") >= 0)
                {
                    str = str.Replace(",", "，");
                }
            }
            else
            {
                //如果原文件读出的数据中含有中文逗号，因为它的正常数据有一对英文逗号引起，数据采集进行了转义
                if (str.IndexOf("，") >= 0 || str.IndexOf("\"") >= 0)
                {
                    if (str.Substring(0, 1) == "\"" && str.Substring(str.Length - 1) == "\"")
                    {
                        str = str.Substring(1, str.Length - 2);
                    }

                    if (str.IndexOf("，") >= 0)
                    {
                        str = str.Replace("，", ",");
                    }

                }
                str = str.Replace("\"\"", "\"");
            }
            return str;
        }
    }
}
