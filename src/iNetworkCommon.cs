/*
 * Reports a connection unless Unity says the internet is not reachable.
 */
using UnityEngine;

public class iNetworkCommon
{
	public static bool IsConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
