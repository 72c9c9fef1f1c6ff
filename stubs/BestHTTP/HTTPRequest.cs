// Stand-in for BestHTTP: a request is handed on to System.Net.Http.HttpClient; its callback runs on
// the engine's main thread, from a hidden component's Update, in the frame after it was sent: that
// frame waits for it, so a run does not depend on how fast the network answers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	/// <summary>
	/// Only Get is defined in this stub; BestHTTP's HTTPMethods also has Head, Post, Put, Delete,
	/// Patch and others.
	/// </summary>
	public enum HTTPMethods { Get }

	public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPResponse
	{
		internal HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data;
		}

		/// <summary>
		/// StatusCode and Data are internal here, so only code in the same assembly can read them;
		/// in BestHTTP both are public.
		/// </summary>
		internal int StatusCode { get; private set; }

		internal byte[] Data { get; private set; }

		public string DataAsText { get { return System.Text.Encoding.UTF8.GetString(Data); } }
	}

	public class HTTPRequest
	{
		readonly OnRequestFinishedDelegate _callback;

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = methodType;
			_callback = callback;
			ConnectTimeout = TimeSpan.FromSeconds(20);
			Timeout = TimeSpan.FromSeconds(60);
		}

		internal Uri Uri { get; private set; }

		internal HTTPMethods MethodType { get; private set; }

		public HTTPRequestStates State { get; private set; }

		public Exception Exception { get; private set; }

		public TimeSpan ConnectTimeout { get; set; }

		public TimeSpan Timeout { get; set; }

		public HTTPRequest Send()
		{
			HTTPUpdateDelegator.CheckInstance();
			State = HTTPRequestStates.Processing;
			HTTPUpdateDelegator.InFlight.Add(Task.Run(Run));
			return this;
		}

		async Task Run()
		{
			HTTPResponse response = null;
			var handler = new SocketsHttpHandler { ConnectTimeout = ConnectTimeout };
			using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
			using (var timeout = new CancellationTokenSource(Timeout))
			{
				try
				{
					using (HttpResponseMessage message = await client.GetAsync(Uri, timeout.Token))
					{
						response = new HTTPResponse((int)message.StatusCode, await message.Content.ReadAsByteArrayAsync(timeout.Token));
					}
					State = HTTPRequestStates.Finished;
				}
				catch (OperationCanceledException e)
				{
					// The whole request ran out of time, or the connection could not be made in time.
					State = timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
					Exception = e;
				}
				catch (Exception e)
				{
					State = HTTPRequestStates.Error;
					Exception = e;
				}
			}
			HTTPUpdateDelegator.Finished.Enqueue(() => _callback(this, response));
		}
	}

	internal class HTTPUpdateDelegator : MonoBehaviour
	{
		internal static readonly ConcurrentQueue<Action> Finished = new ConcurrentQueue<Action>();
		internal static readonly List<Task> InFlight = new List<Task>();
		static HTTPUpdateDelegator _instance;

		internal static void CheckInstance()
		{
			if (_instance == null)
			{
				_instance = new GameObject("HTTP Update Delegator").AddComponent<HTTPUpdateDelegator>();
			}
		}

		void Update()
		{
			Task.WaitAll(InFlight.ToArray());
			InFlight.Clear();
			Action callback;
			while (Finished.TryDequeue(out callback)) callback();
		}
	}
}
