using System;

public class TimeManager
{
	// No time server is reachable from this build, so the server time stays unknown.
	private DateTime? _serverTime;

	public TimeManager(GameManager owner)
	{
	}

	public DateTime GetServerTime()
	{
		return _serverTime.GetValueOrDefault();
	}

	public DateTime GetServerOrDeviceTime()
	{
		return _serverTime ?? DateTime.Now;
	}

	public void Destroy()
	{
		_serverTime = null;
	}
}
