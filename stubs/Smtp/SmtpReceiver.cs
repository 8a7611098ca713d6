// Stands in for the outside mail server (smtp.gmail.com:587) that EmailCallBack sends feedback to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Smtp
{
	public class SmtpReceiver
	{
		public class Message
		{
			public string mFrom;
			public List<string> mTo = new List<string>();
			public string mSubject;
			public string mText;
		}

		public static readonly List<Message> msMessages = new List<Message>();

		public int mPort;
		private X509Certificate2 mCertificate;
		private TcpListener mListener;

		public SmtpReceiver(X509Certificate2 certificate)
		{
			mCertificate = certificate;
		}

		public void Start(int port = 0)
		{
			mListener = new TcpListener(IPAddress.Loopback, port);
			mListener.Start();
			mPort = ((IPEndPoint)mListener.LocalEndpoint).Port;
			new Thread(AcceptLoop) { IsBackground = true, Name = "smtp" }.Start();
		}

		public void Stop()
		{
			mListener.Stop();
		}

		private void AcceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = mListener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true, Name = "smtp session" }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		private void Serve(TcpClient client)
		{
			try
			{
				using (client)
					Session(client.GetStream());
			}
			catch (Exception e)
			{
				Console.WriteLine("[mail] session failed: " + e.Message);
			}
		}

		private void Session(Stream stream)
		{
			StreamReader reader = new StreamReader(stream, Encoding.UTF8);
			Action<string> reply = text =>
			{
				byte[] bytes = Encoding.ASCII.GetBytes(text + "\r\n");
				stream.Write(bytes, 0, bytes.Length);
				stream.Flush();
			};
			Message message = null;
			reply("220 localhost ESMTP ready");
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string verb = (line.Length >= 4 ? line.Substring(0, 4) : line).ToUpperInvariant();
				string rest = line.Length > 5 ? line.Substring(5).Trim() : string.Empty;
				if (verb == "EHLO")
					reply("250-localhost\r\n250-STARTTLS\r\n250 AUTH LOGIN PLAIN");
				else if (verb == "HELO")
					reply("250 localhost");
				else if (line.ToUpperInvariant() == "STARTTLS")
				{
					reply("220 ready to start TLS");
					SslStream ssl = new SslStream(stream, false);
					ssl.AuthenticateAsServer(mCertificate, false, false);
					stream = ssl;
					reader = new StreamReader(stream, Encoding.UTF8);
				}
				else if (verb == "AUTH")
				{
					string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					bool login = parts.Length > 0 && parts[0].ToUpperInvariant() == "LOGIN";
					if (login && parts.Length < 2)
					{
						reply("334 VXNlcm5hbWU6");
						reader.ReadLine();
					}
					if (login)
					{
						reply("334 UGFzc3dvcmQ6");
						reader.ReadLine();
					}
					else if (parts.Length < 2)
					{
						reply("334 ");
						reader.ReadLine();
					}
					reply("235 authenticated");
				}
				else if (verb == "MAIL")
				{
					message = new Message { mFrom = Address(rest) };
					reply("250 OK");
				}
				else if (verb == "RCPT" && message != null)
				{
					message.mTo.Add(Address(rest));
					reply("250 OK");
				}
				else if (verb == "DATA" && message != null)
				{
					reply("354 end with <CRLF>.<CRLF>");
					List<string> lines = new List<string>();
					while ((line = reader.ReadLine()) != null && line != ".")
						lines.Add(line.StartsWith("..") ? line.Substring(1) : line);
					Parse(message, lines);
					lock (msMessages)
						msMessages.Add(message);
					Console.WriteLine("[mail] from " + message.mFrom + " to " + string.Join(", ", message.mTo) + " subject: " + message.mSubject + " text: " + string.Join(" / ", message.mText.Trim().Split('\n')));
					message = null;
					reply("250 OK queued");
				}
				else if (verb == "RSET")
				{
					message = null;
					reply("250 OK");
				}
				else if (verb == "NOOP")
					reply("250 OK");
				else if (verb == "QUIT")
				{
					reply("221 bye");
					return;
				}
				else
					reply("502 not implemented");
			}
		}

		private static string Address(string rest)
		{
			int start = rest.IndexOf('<'), end = rest.IndexOf('>');
			if (start >= 0 && end > start)
				return rest.Substring(start + 1, end - start - 1);
			return rest.Substring(rest.IndexOf(':') + 1).Trim();
		}

		// Headers unfolded, the subject's encoded words and the body's transfer encoding undone.
		private static void Parse(Message message, List<string> lines)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string last = null;
			int i = 0;
			for (; i < lines.Count && lines[i].Length > 0; i++)
			{
				if ((lines[i][0] == ' ' || lines[i][0] == '\t') && last != null)
					headers[last] += lines[i];
				else if (lines[i].IndexOf(':') > 0)
				{
					last = lines[i].Substring(0, lines[i].IndexOf(':'));
					headers[last] = lines[i].Substring(last.Length + 1).TrimStart();
				}
			}
			string body = string.Join("\r\n", lines.GetRange(Math.Min(i + 1, lines.Count), lines.Count - Math.Min(i + 1, lines.Count)));
			headers.TryGetValue("Subject", out string subject);
			message.mSubject = DecodeWords(subject ?? string.Empty);

			headers.TryGetValue("Content-Type", out string type);
			headers.TryGetValue("Content-Transfer-Encoding", out string transfer);
			Encoding encoding = Encoding.GetEncoding(type != null ? new ContentType(type).CharSet ?? "us-ascii" : "us-ascii");
			transfer = (transfer ?? string.Empty).Trim().ToLowerInvariant();
			if (transfer == "base64")
				message.mText = encoding.GetString(Convert.FromBase64String(Regex.Replace(body, @"\s", string.Empty)));
			else if (transfer == "quoted-printable")
				message.mText = encoding.GetString(QuotedPrintable(body.Replace("=\r\n", string.Empty), false));
			else
				message.mText = body;
			message.mText = message.mText.Replace("\r\n", "\n");
		}

		// RFC 2047 words (=?charset?B|Q?text?=); adjacent words of one charset are joined before decoding.
		private static string DecodeWords(string value)
		{
			StringBuilder result = new StringBuilder();
			List<byte> pending = new List<byte>();
			string charset = null;
			int position = 0;
			foreach (Match word in Regex.Matches(value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?="))
			{
				string between = value.Substring(position, word.Index - position);
				bool joins = charset != null && between.Trim().Length == 0 && string.Equals(charset, word.Groups[1].Value, StringComparison.OrdinalIgnoreCase);
				if (!joins)
				{
					if (charset != null)
						result.Append(Encoding.GetEncoding(charset).GetString(pending.ToArray()));
					pending.Clear();
					result.Append(between);
				}
				charset = word.Groups[1].Value;
				string text = word.Groups[3].Value;
				pending.AddRange(char.ToUpperInvariant(word.Groups[2].Value[0]) == 'B' ? Convert.FromBase64String(text) : QuotedPrintable(text, true));
				position = word.Index + word.Length;
			}
			if (charset != null)
				result.Append(Encoding.GetEncoding(charset).GetString(pending.ToArray()));
			result.Append(value.Substring(position));
			return result.ToString();
		}

		private static byte[] QuotedPrintable(string text, bool underscoreIsSpace)
		{
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '=' && i + 2 < text.Length && Uri.IsHexDigit(text[i + 1]) && Uri.IsHexDigit(text[i + 2]))
				{
					bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
					i += 2;
				}
				else if (text[i] == '_' && underscoreIsSpace)
					bytes.Add((byte)' ');
				else
					bytes.AddRange(Encoding.UTF8.GetBytes(text[i].ToString()));
			}
			return bytes.ToArray();
		}
	}
}
