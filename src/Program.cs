using System;

namespace WELVINEX.WebCatcher
{
	/// <summary>
	/// 程序的版本信息，用来组成数据文件的名称
	/// </summary>
	public class Program
	{
		/// <summary>
		/// 程序的发布日期
		/// </summary>
		public static string EXEDate = "20061008";
		/// <summary>
		/// 程序的版本，数据文件以此区分
		/// </summary>
		public static string virsion = "1.0";
	}
}
