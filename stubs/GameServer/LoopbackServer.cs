// The stand-in servers' HTTP host (the game server, Google Docs): serves each request on 127.0.0.1 with Serve.
using System;
using System.Net;
using System.Threading;

public abstract class LoopbackServer
{
	HttpListener listener;
	// This server's own address, once started.
	protected string url;

	// The port from the program's argument, else from the URL in the setting, else the default; then serves until killed.
	protected static void Run(LoopbackServer server, string[] args, string setting, int port)
	{
		string url = Environment.GetEnvironmentVariable(setting);
		port = args.Length > 0 ? int.Parse(args[0]) : url != null ? new Uri(url).Port : port;
		server.Start(port);
		Console.WriteLine(server.GetType().Name + " listening on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(int port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		url = "http://127.0.0.1:" + port + "/";
		new Thread(Listen) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Listen()
	{
		try
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}
		catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
		{
		}
	}

	protected abstract void Serve(HttpListenerContext context);
}
