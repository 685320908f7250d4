using System;

/// <summary>
/// Camera settings from the remote payload; nothing reads their contents yet.
/// </summary>
public class PlayerCameraInfo
{
	public PlayerCameraInfo(PlayerCameraInfo.Json json)
	{
	}

	[Serializable]
	public class Json
	{
	}
}
