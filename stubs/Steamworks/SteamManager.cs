// Stand-in for the Steam client (Steamworks.NET's SteamManager): whether sign-in is up.

/// <summary>Steam start-up state; the host may switch it off.</summary>
public static class SteamManager
{
    /// <summary>True when the Steam client counts as signed in (host setting, default true).</summary>
    public static bool Initialized { get; set; } = true;
}
