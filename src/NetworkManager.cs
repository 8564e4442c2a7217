/*
 * Reports internet access as any reachability other than NotReachable.
 */
using UnityEngine;

public class NetworkManager : UnitySingleton<NetworkManager>
{
	public bool hasInternet
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}
}
