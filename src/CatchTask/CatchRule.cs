using System;

namespace WELVINEX.WebCatcher.CatchTask
{
	/// <summary>
	/// 提取规则，用正则表达式从页面中提取内容
	/// </summary>
	[Serializable]
	public class CatchRule
	{
		public CatchRule()
		{
		}
		/// <summary>
		/// 规则的名称
		/// </summary>
		public string ruleName = null;
		/// <summary>
		/// 提取到的值保存到的字段（catchColumns中的一个）
		/// </summary>
		public string saveToColumn = null;
		/// <summary>
		/// 提取用的正则表达式，有分组时取第一个分组，否则取整个匹配
		/// </summary>
		public string regex = null;
	}
}
