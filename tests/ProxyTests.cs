/*
 * Tests of the proxy list form: adding, checking, saving, reloading and deleting proxies, plus its
 * input checks and the numeric and duplicate helpers on Public. Proxy starts a fake proxy that
 * answers each request with a fixed body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WELVINEX.WebCatcher.Tests
{
	public class ProxyTests
	{
		/// <summary>
		/// 一个回答每个请求的代理，连接保持打开，用完一个连接才接受下一个
		/// </summary>
		static void Proxy(string host, string answer, out int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Parse(host), 0);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			// One client is served at a time. Every blank line, which ends a request's headers,
			// gets a 200 reply, and the next client is accepted only after this one closes.
			Thread thread = new Thread(delegate ()
			{
				while (true)
					using (TcpClient client = listener.AcceptTcpClient())
					{
						NetworkStream stream = client.GetStream();
						StreamReader reader = new StreamReader(stream);
						for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
							if (line == "")
							{
								// Content-Length is the character count, which equals the byte
								// count because the body is ASCII.
								byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + answer.Length + "\r\n\r\n" + answer);
								stream.Write(reply, 0, reply.Length);
							}
					}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		[Fact]
		public void ProxiesAreAddedCheckedSavedFoundAgainAndDeleted()
		{
			Public.ProxyDataXmlFile = Path.Combine(UI.NewFolder(), "Proxy_Data", "Proxy.ProxyData");
			int good, bad;
			Proxy("127.0.0.1", "WebCatcher_OK", out good);
			Proxy("127.0.0.2", "Welcome to nginx", out bad);
			ProxyManage manage = new ProxyManage();
			foreach (int port in new[] { good, bad })
			{
				UI.Type(manage, "host", "127.0.0.1");
				UI.Type(manage, "port", port.ToString());
				if (port == bad)
					Assert.Contains("该代理地址已经存在", (string)UI.Call(manage, "CheckInput"));
				UI.Type(manage, "host", port == good ? "127.0.0.1" : "127.0.0.2");
				UI.Click(manage, "button1_Click");
			}
			ListView proxys = UI.Get<ListView>(manage, "proxys");
			//再次检测时代理的连接已经释放，仍然可用
			for (int i = 0; i < 3; i++)
			{
				UI.Click(manage, "button3_Click");
				// Column 3 holds the check result. The proxy answering WebCatcher_OK is expected
				// to be usable, and the one with another body unusable.
				Assert.Equal("可用", proxys.Items[0].SubItems[3].Text);
			}
			Assert.Equal("不可用", proxys.Items[1].SubItems[3].Text);
			UI.Click(manage, "button4_Click");
			manage.Dispose();

			manage = new ProxyManage();
			proxys = UI.Get<ListView>(manage, "proxys");
			Assert.Equal(2, proxys.Items.Count);
			// After the reload, column 1 is the port and column 2 the type.
			Assert.Equal(good.ToString(), proxys.Items[0].SubItems[1].Text);
			Assert.Equal("HTTP", proxys.Items[0].SubItems[2].Text);
			manage.Show();
			proxys.Items[0].Selected = true;
			UI.Click(manage, "button2_Click");
			Assert.Equal("127.0.0.2", proxys.Items[0].Text);
			Assert.Single(proxys.Items);
		}

		[Fact]
		public void AddRefusesHostsAndPortsThatAreNotRight()
		{
			ProxyManage manage = new ProxyManage();
			foreach (string host in new[] { "x1.2.3.4y", "1.2.3.4.5", "proxy" })
			{
				UI.Type(manage, "host", host);
				Assert.Contains("代理地址必须是IP地址", (string)UI.Call(manage, "CheckInput"));
			}
			UI.Type(manage, "host", "10.0.0.1");
			// 65536 is above the range, 99999999999 does not fit an int, 0 is below the range and
			// 8o contains a letter.
			foreach (string port in new[] { "65536", "99999999999", "0", "8o" })
			{
				UI.Type(manage, "port", port);
				Assert.Contains("端口只能是1到65535之间的整数", (string)UI.Call(manage, "CheckInput"));
			}
			UI.Type(manage, "port", "65535");
			Assert.Null(UI.Call(manage, "CheckInput"));
			ListView list = new ListView();
			list.Items.Add(new ListViewItem(new[] { "10.0.0.2", "10.0.0.1" }));
			Assert.False(Public.IsRe("10.0.0.1", 0, list));
			Assert.True(Public.IsRe("10.0.0.1", 1, list));
		}

		[Fact]
		public void IsNumericTellsNumbersWithDecimals()
		{
			Assert.True(Public.IsNumeric("12"));
			Assert.True(Public.IsNumeric("-0.5"));
			Assert.False(Public.IsNumeric("1.2.3"));
			Assert.False(Public.IsNumeric("abc"));
		}
	}
}
