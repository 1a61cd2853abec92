/*
 * Downloads a file into a cache keyed by the MD5 of its URL. StartLoad looks the key up through
 * FileManager, and on a hit it calls the complete callback at once on the caller's thread. On a
 * miss, a new thread runs NetLoad, which starts an asynchronous WebClient download and spins until
 * it ends. The completion handler then saves the bytes and reports the path or an error off the
 * caller's thread.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;

namespace Quarafen.Internal
{
	public class BackgroundLoad
	{
		public long bytesReceived { get; private set; }
		public long totalBytesToReceive { get; private set; }
		public float loadProgress { get; private set; }

		private Thread _loadThread;
		private string _videoUrl;
		private string _assetMd5;
		private Action<string> _completeCallback;
		private Action<string> _errorCallback;

		private WebClient _client;

		public BackgroundLoad()
		{
			_client = new WebClient();
		}

		public void StartLoad(string videoUrl, Action<string> completeCallback, Action<string> errorCallback)
		{
			// The thread is made on every call but started only on a cache miss; the counters
			// reset so an earlier load's progress does not show.
			_loadThread = new Thread(StartLoadThread);
			bytesReceived = 0;
			totalBytesToReceive = 0;

			_videoUrl = videoUrl;
			_assetMd5 = QuarafenUtils.GetMd5Hash(videoUrl);
			_completeCallback = completeCallback;
			_errorCallback = errorCallback;

			var fileLocation = FileManager.GetFileLocation(_assetMd5);
			if (fileLocation != null)
			{
				QuarafenLogger.LogInternalInfo(string.Format("Ad [{0}] already exists in cache, no need to download.", videoUrl));
				completeCallback(fileLocation);
			}
			else
			{
				QuarafenLogger.LogExternalInfo(string.Format("Ad [{0}] not found in cache, starting download.", videoUrl));
				_loadThread.Start();
			}
		}

		private void StartLoadThread()
		{
			QuarafenLogger.LogInternalInfo(string.Format("StartLoadThread() : url = {0}", _videoUrl));
			NetLoad(_videoUrl);
		}

		public void Stop()
		{
			// Spins until the download thread exits; on a cache hit the thread never started, so
			// this only clears it. StartLoad must run first, or _loadThread is null.
			if (_loadThread.IsAlive)
			{
				while (_loadThread.IsAlive) { }
			}
			_loadThread = null;
		}

		void NetLoad(string url)
		{
			// Registered on the process-wide ServicePointManager, so it judges certificates for
			// every HTTPS request in the app, not just this client.
			ServicePointManager.ServerCertificateValidationCallback += MyRemoteCertificateValidationCallback;
			try
			{
				if (url.IndexOf("http") == -1)
				{
					url = string.Format("http://{0}", url);
				}
				Uri uri = new System.Uri (url);

				_client.DownloadProgressChanged += HandleProgressChanged;
				_client.DownloadDataCompleted += HandleFileDownloadComplete;
				_client.DownloadDataAsync(uri);

				// Keeps the thread alive until the download ends. Download errors arrive in the
				// completed event; this catch covers URI parsing and starting the download.
				while (_client.IsBusy) { }
				_client.Dispose();
			}
			catch (Exception ex)
			{
				_errorCallback(ex.Message);
			}
		}

		void HandleProgressChanged(object sender, DownloadProgressChangedEventArgs args)
		{
			bytesReceived = args.BytesReceived;
			totalBytesToReceive = args.TotalBytesToReceive;
			// Float division: 512 of 2048 bytes gives 0.25, and a total of 0 gives NaN or infinity
			// rather than an exception.
			loadProgress = (float)bytesReceived / totalBytesToReceive;
		}

		void HandleFileDownloadComplete(object sender, DownloadDataCompletedEventArgs args)
		{
			// Handlers are removed first so they run once; an error, cancellation or null result
			// reaches only the error callback.
			_client.DownloadProgressChanged -= HandleProgressChanged;
			_client.DownloadDataCompleted -= HandleFileDownloadComplete;
            if (args.Error == null && !args.Cancelled && args.Result != null)
            {
                QuarafenLogger.LogInternalInfo("HandleFileComplete() : " + args.Result.Length + " bytes loaded");
            }
            else
            {
				_errorCallback("An error occurred while attempting to download an interstitial");
                return;
            }

            byte[] bytes = args.Result;
			string localFileLocation = null;
			if (bytes.Length == 0)
			{
				_errorCallback("File downloaded with no data");
			}
			else
			{
				localFileLocation = FileManager.WriteAdToFile(_assetMd5, bytes, _errorCallback);
			}

			// WriteAdToFile reports its own failures through the error callback; the complete
			// callback runs only when a path comes back.
			if (localFileLocation != null)
				_completeCallback(localFileLocation);
		}

		public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			bool isOk = true;

			// With policy errors, a name mismatch or missing certificate rejects. Otherwise each
			// chain status other than RevocationStatusUnknown rebuilds the chain with online
			// revocation checks and a one-minute timeout, and a failed rebuild rejects.
			if (sslPolicyErrors != SslPolicyErrors.None)
			{
				if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != 0)
				{
					return false;
				}
				for (int i = 0; i < chain.ChainStatus.Length; i++)
				{
					if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
					{
						chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
						chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
						chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
						chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;

						bool chainIsValid = chain.Build(new X509Certificate2(certificate));

						if (!chainIsValid)
						{
							isOk = false;
						}
					}
				}
			}
			return isOk;
		}
	}
}
