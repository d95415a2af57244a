/*
 * Passes candidate proxies created on a background thread to the thread that owns this control,
 * where they are added to the manager's candidate list. AddProxy stores the proxy in a field,
 * blocks in Invoke until OnAddProxy has run on the owning thread, then clears the field.
 */
using DrabeTix.ArtClient;
using System;
using System.Windows.Forms;
namespace DrabeTix.Art.Design;
internal class MarshallToMainThreadControl : Control
{
	public MarshallToMainThreadControl(ArtClientManager artClientManager)
	{
		this.artClientManager = artClientManager;
        // Reading Handle creates the window now, tying later Invoke calls to the constructing
        // thread.
        handle = Handle;	// best guess for The main thread
		AddProxyEvent = new EventHandler(OnAddProxy);
	}

	public void AddProxy(ICandidateProxy proxy)
	{
		// Once disposed, proxies are dropped without being added.
		if (disposed)
			return;

		this.proxy = proxy;
		Invoke(AddProxyEvent);
		this.proxy = null;
	}

	protected override void Dispose(bool disposing)
	{
		disposed = true;
        proxy = null;
        base.Dispose(disposing);
	}

	void OnAddProxy(object sender, EventArgs e)
	{
		//  Candidate created in background thread
		// add it in main thread
		if (proxy != null)
		{
			// When nothing is selected yet, the first candidate becomes current.
			artClientManager.Candidates.Add(artClientManager.Session.Schema, proxy);
			if (artClientManager.CandidatesBinding.Position < 0)
				artClientManager.CandidatesBinding.Position = 0;
		}
	}

	private IntPtr handle = IntPtr.Zero;
	

	// fields
	ArtClientManager artClientManager;
	EventHandler AddProxyEvent;
	ICandidateProxy proxy;
	bool disposed;
}
