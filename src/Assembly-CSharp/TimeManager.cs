// Plain stand-in for the game's time server, which cannot be reached here: the server time stays unknown.
using System;

public class TimeManager
{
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
