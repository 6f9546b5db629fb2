using System;

/// <summary>
/// Server address; the setting GAME_URL_BASE (environment) overrides the local default.
/// </summary>
public class Const
{
	public static string URL_BASE = Environment.GetEnvironmentVariable("GAME_URL_BASE") ?? "http://127.0.0.1:8080/";
}
