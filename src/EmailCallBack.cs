/*
 * Sends the text of a feedback label as an email over SMTP with SSL on a background thread, using
 * one address as both sender and recipient. The settings are stored in a static ThreadData shared
 * by the main thread and the worker. Its mThreadFinishedWork flag blocks overlapping sends and
 * tells Update whether to show a debug canvas. Email_Us hides the feedback menus, starts the
 * worker when the network is reachable and no send is running, and then shows a reward popup.
 */
using UnityEngine;
using System;

using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.Mail;
using System.Net;
using System.Threading;

public class EmailCallBack : MonoBehaviour
{
	private static EmailCallBack msThis;

	public string mPassword = "YOUR_EMAIL_PASSWORD";
	public string mEmailAddress = "feedback@mailbox.example";
	public string mSmtpHost = "smtp.gmail.com";
	public int mSmtpPort = 587;
	public string mEmailSubject = "Egypt Way Slots";
    public UILabel message_box;
    public GameObject email_reward_popUp;
    public bool mIsLogging;
    public Canvas mDebugCanvas;

	private class ThreadData
    {
		public string mEmailAddress;
		public string mPassword;
		public string mSmtpHost;
		public int mSmtpPort;
		public string mEmailSubject;
		public string mEmailText;

		public Thread mSendEmailThread;
		public bool mThreadFinishedWork = true;

		/// <summary>
		/// Accepts the server certificate only when validation reported no policy errors.
		/// </summary>
		public static bool RemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}
	};
	static private ThreadData msThreadData;

    /// <summary>
    /// Getters
    /// </summary>
    public static EmailCallBack GetInstance()
    {
        return msThis ?? (msThis = GameObject.FindObjectOfType<EmailCallBack>());
    }

    #region Code Blocks with Action
	private void PrepareThreadParams()
	{
		// Filled on the main thread so the worker reads ThreadData instead of the component.
		// message_box must be assigned, since Awake calls this as well.
		msThreadData.mPassword = mPassword + string.Empty;
		msThreadData.mEmailAddress = mEmailAddress + string.Empty;
		msThreadData.mSmtpHost = mSmtpHost + string.Empty;
		msThreadData.mSmtpPort = mSmtpPort;
		msThreadData.mEmailText = message_box.text + string.Empty;
		msThreadData.mEmailSubject = mEmailSubject + string.Empty;
	}
	#endregion Code Blocks with Action // Utility Methods

	#region MonoBehaviour
	void Awake()
	{
		Utility.OnAwakeSingleton<EmailCallBack>(this, ref msThis);

		msThreadData = new ThreadData();
		msThreadData.mThreadFinishedWork = true;
		PrepareThreadParams();

		mDebugCanvas.enabled = false;
	}

	void Update()
	{
		// Visible only while a send is in progress and logging is enabled.
		mDebugCanvas.enabled = mIsLogging && !msThreadData.mThreadFinishedWork;
	}

	void OnDestroy()
	{
		Utility.OnDestroySingleton<EmailCallBack>(this, ref msThis);
	}
	#endregion MonoBehaviour
	
	#region Action buttons and calls
	static void ThreadFunction()
	{
		msThreadData.mThreadFinishedWork = false;
		try
		{
			using MailMessage msg = new MailMessage();
			msg.From = new MailAddress(msThreadData.mEmailAddress);
			msg.To.Add(msThreadData.mEmailAddress);
			msg.Subject = msThreadData.mEmailSubject;
			msg.Body = msThreadData.mEmailText;

			using SmtpClient client = new SmtpClient(msThreadData.mSmtpHost);
			client.Port = msThreadData.mSmtpPort;
			client.Credentials = new NetworkCredential(msThreadData.mEmailAddress, msThreadData.mPassword) as ICredentialsByHost;
			client.EnableSsl = true;

			ServicePointManager.ServerCertificateValidationCallback = ThreadData.RemoteCertificateValidationCallback;
			client.Send(msg);
		}
		catch (Exception e)
		{
			Utility.DebugLog("Write_Email::ThreadFunction (threaded) exception arrived:\n" + e);
		}
		// Reached after a success or a caught exception, so a failed send still frees the flag for
		// the next attempt.
		msThreadData.mThreadFinishedWork = true;
	}

	public void Email_Us()
	{ 
        RewardSystem rewardSystem = RewardSystem.GetInstance();

        rewardSystem.mFeedBackMenu_1.SetActive(false);
        rewardSystem.mFeedBackMenu_2.SetActive(false);
        rewardSystem.mFeedBackMenu_3.SetActive(false);

		// With no network or a send already running, nothing is sent and no popup is shown,
		// although the menus are already hidden.
		if (Application.internetReachability == NetworkReachability.NotReachable || !msThreadData.mThreadFinishedWork)
			return;

		try
		{
			// Cleared here as well as in the worker, so a second click before the thread starts
			// running is also rejected.
			msThreadData.mThreadFinishedWork = false;
			PrepareThreadParams();
			msThreadData.mSendEmailThread = new Thread(ThreadFunction);
			msThreadData.mSendEmailThread.Start();
		}
		catch (Exception e)
		{
			Utility.DebugLog("Write_Email::Email_Us exception arrived:\n" + e);
		}	
        // Shown once the start has been attempted, whether or not the email is delivered.
        if (email_reward_popUp != null)
        {
            email_reward_popUp.SetActive(true);
        }
	}
	#endregion Action buttons and calls // User Actions
}
