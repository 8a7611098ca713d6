// The feedback mail's outside server for a run: a local SMTP receiver with a certificate authority made for the run, and the feedback form.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Smtp;
using UnityEngine;

namespace Host
{
	// The feedback mail (J27) goes to a local SMTP receiver whose certificate is signed by a certificate
	// authority made for the run. .NET on Linux reads the trusted authorities named by SSL_CERT_FILE only
	// at process start, so the host re-starts itself once with that variable set.
	public static class Mail
	{
		public const string cDirVariable = "SLOT_MAIL_DIR";
		public static SmtpReceiver msReceiver;

		// Call first in Main. True: this process only ran the re-started host, return exitCode from Main.
		public static bool PrepareOrRelaunch(string[] args, out int exitCode)
		{
			exitCode = 0;
			string dir = Environment.GetEnvironmentVariable(cDirVariable);
			if (!string.IsNullOrEmpty(dir) && Environment.GetEnvironmentVariable("SSL_CERT_FILE") == Path.Combine(dir, "ca.pem"))
			{
				StartReceiver(dir);
				return false;
			}

			dir = Directory.CreateTempSubdirectory("slotmail").FullName;
			try
			{
				MakeCertificates(dir);
				// The same program: its apphost, or dotnet with Host.dll (the first command-line argument).
				ProcessStartInfo start = new ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false };
				if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
					start.ArgumentList.Add(Environment.GetCommandLineArgs()[0]);
				foreach (string arg in args)
					start.ArgumentList.Add(arg);
				start.Environment["SSL_CERT_FILE"] = Path.Combine(dir, "ca.pem");
				start.Environment[cDirVariable] = dir;
				using (Process child = Process.Start(start))
				{
					child.WaitForExit();
					exitCode = child.ExitCode;
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
			return true;
		}

		// Scene side of J27: a button opens the feedback form (FeedBackMenu_1); the player types into
		// MessageBox (its label is EmailCallBack.message_box) and taps SendButton; the thanks pop-up follows.
		public static void FeedbackArea(EmailCallBack email, RewardSystem reward, GameObject openerParent)
		{
			GameObject menu = reward.mFeedBackMenu_1;
			Build.Button("FeedbackButton", openerParent, () => menu.SetActive(true));
			UIInput input = Build.Comp<UIInput>("MessageBox", menu);
			email.message_box = input.label = Build.Label("message_box", input.gameObject);
			Build.NButton("SendButton", menu, () => email.Email_Us());
			Build.NButton("FeedBackMenu_1_Close", menu, () => menu.SetActive(false));

			GameObject popUp = email.email_reward_popUp = Build.Go("EmailRewardPopUp", menu.transform.parent.gameObject, false);
			Build.Label("EmailRewardPopUp_Text", popUp, "Thank you for your feedback!");
			Build.NButton("EmailRewardPopUp_Close", popUp, () => popUp.SetActive(false));

			// Never the outside server: a host that didn't start itself with the run's authority (tests
			// in one process) gets a receiver too, whose certificate its process then doesn't trust.
			if (msReceiver == null)
			{
				string dir = Directory.CreateTempSubdirectory("slotmail").FullName;
				MakeCertificates(dir);
				StartReceiver(dir);
				Directory.Delete(dir, true);
			}
			email.mSmtpHost = "localhost";
			email.mSmtpPort = msReceiver.mPort;
			msReceiver.mUser = email.mEmailAddress;
			msReceiver.mPassword = email.mPassword;
		}

		private static void StartReceiver(string dir)
		{
			msReceiver = new SmtpReceiver(X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(dir, "server.pfx"), null));
			msReceiver.Start();
		}

		private static void MakeCertificates(string dir)
		{
			DateTimeOffset from = DateTimeOffset.UtcNow.AddDays(-1), to = DateTimeOffset.UtcNow.AddDays(7);
			using ECDsa caKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
			CertificateRequest caRequest = new CertificateRequest("CN=Slot host mail CA", caKey, HashAlgorithmName.SHA256);
			caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, true, 0, true));
			caRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
			caRequest.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(caRequest.PublicKey, false));
			using X509Certificate2 ca = caRequest.CreateSelfSigned(from, to);

			using ECDsa serverKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
			CertificateRequest request = new CertificateRequest("CN=localhost", serverKey, HashAlgorithmName.SHA256);
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
			request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
			request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
			SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
			names.AddDnsName("localhost");
			request.CertificateExtensions.Add(names.Build());
			request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
			using X509Certificate2 server = request.Create(ca, from, to, RandomNumberGenerator.GetBytes(16));
			using X509Certificate2 serverWithKey = server.CopyWithPrivateKey(serverKey);

			File.WriteAllText(Path.Combine(dir, "ca.pem"), ca.ExportCertificatePem());
			File.WriteAllBytes(Path.Combine(dir, "server.pfx"), serverWithKey.Export(X509ContentType.Pfx));
		}
	}
}
