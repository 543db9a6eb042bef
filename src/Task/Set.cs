using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace WELVINEX.WebCatcher.Task
{
	/// <summary>
	/// 任务，包含多个抓取任务
	/// </summary>
	[Serializable]
	public class Set
	{
		public Set()
		{
		}
		/// <summary>
		/// 任务的名称
		/// </summary>
		public string taskName = null;
		/// <summary>
		/// 任务中的抓取任务（CatchTask.Set）
		/// </summary>
		public ArrayList catchTask = new ArrayList();

		/// <summary>
		/// 把任务序列化后放到DataRow的第一列中
		/// </summary>
		/// <param name="row">存放任务的行</param>
		/// <param name="task">任务</param>
		/// <returns>存放了任务的行</returns>
		public static DataRow Serialize(DataRow row,Set task)
		{
			MemoryStream stream=new MemoryStream();
			new BinaryFormatter().Serialize(stream,task);
			row[0]=stream.ToArray();
			return row;
		}

		/// <summary>
		/// 从二进制数据中还原任务
		/// </summary>
		/// <param name="data">序列化后的任务</param>
		/// <returns>任务</returns>
		public static Set DeSerialize(byte[] data)
		{
			return (Set)new BinaryFormatter().Deserialize(new MemoryStream(data));
		}
	}
}
