// Stand-in for KTInApp (the game maker's App Store in-app purchase plug-in): Purchase reports a failure
// (unpaid) on the next frame. Only a test's own call, SharedController().ApprovePurchase(productId),
// makes the next purchase of that product report success; no command, setting or environment variable
// reaches it.
using System;
using System.Collections.Generic;

public class KTInApp
{
	static KTInApp sharedInstance;

	List<string> approved = new List<string>();

	public event Action<string> KTPurchaseSuccessful;
	public event Action<string> KTPurchaseFailed;

	public static KTInApp SharedController()
	{
		if (sharedInstance == null) sharedInstance = new KTInApp();
		return sharedInstance;
	}

	public void InitializeInApps(string[] productIds, string[] productNames, bool shouldVerify, bool isDebug)
	{
	}

	public void Purchase(string productId, string userData)
	{
		bool isPaid = approved.Remove(productId);
		UnityEngine.Engine.Later(() => {
			if (isPaid) KTPurchaseSuccessful?.Invoke(productId);
			else KTPurchaseFailed?.Invoke("Payment cancelled: " + productId);
		});
	}

	// Test-only: the next purchase of productId is paid.
	public void ApprovePurchase(string productId)
	{
		approved.Add(productId);
	}
}
