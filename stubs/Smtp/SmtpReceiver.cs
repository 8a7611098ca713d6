// Stands in for the outside mail server (smtp.gmail.com:587) that EmailCallBack sends feedback to: the served SmtpServer package receives on 127.0.0.1 with STARTTLS and a login, MimeKit reads each message, and it is printed as one [mail] line.
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Mail;
using SmtpServer.Net;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace Smtp
{
	public class SmtpReceiver
	{
		public int mPort;
		// The one account that may send: the game's own, as its settings name it.
		public string mUser;
		public string mPassword;
		private X509Certificate2 mCertificate;

		public SmtpReceiver(X509Certificate2 certificate)
		{
			mCertificate = certificate;
		}

		// Listens on a free port of 127.0.0.1 (mPort once this returns); a login is needed, and only after STARTTLS.
		public void Start()
		{
			ISmtpServerOptions options = new SmtpServerOptionsBuilder()
				.ServerName("localhost")
				.Endpoint(endpoint => endpoint
					.Endpoint(new IPEndPoint(IPAddress.Loopback, 0))
					.Certificate(mCertificate)
					.AuthenticationRequired(true)
					.AllowUnsecureAuthentication(false))
				.Build();

			ManualResetEventSlim started = new ManualResetEventSlim();
			EndpointListenerFactory listeners = new EndpointListenerFactory();
			listeners.EndpointStarted += (sender, e) =>
			{
				mPort = ((IPEndPoint)e.LocalEndPoint).Port;
				started.Set();
			};
			SmtpServer.ComponentModel.ServiceProvider services = new SmtpServer.ComponentModel.ServiceProvider();
			services.Add(listeners);
			services.Add(new DelegatingUserAuthenticator((user, password) => user == mUser && password == mPassword));
			services.Add(new Printer());
			new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);
			started.Wait();
		}

		private class Printer : MessageStore
		{
			public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
			{
				MimeMessage message = await MimeMessage.LoadAsync(new MemoryStream(buffer.ToArray()), cancellationToken);
				string text = (message.TextBody ?? string.Empty).Replace("\r\n", "\n").Trim();
				Console.WriteLine("[mail] from " + transaction.From.AsAddress() + " to " + string.Join(", ", transaction.To.Select(to => to.AsAddress())) + " subject: " + message.Subject + " text: " + string.Join(" / ", text.Split('\n')));
				return SmtpResponse.Ok;
			}
		}
	}
}
