/// <summary>
/// Publisher account the game is released under; picks the ad settings server, the developer page
/// and the support e-mail.
/// </summary>
public enum AccountTitle { CaldaTro, RaldeRen, DorroRexStudios, QuadaZaGames, MileRo, RenroVel }

/// <summary>
/// Where in the game an ad is asked for; the stored "location" list turns each on or off by name.
/// </summary>
public enum Location { PlayNext, Back, Paused, LevelFailed, LevelClear, MainMenu }

/// <summary>
/// Ad networks, named as in the stored network lists.
/// </summary>
public enum AdsProvider { Admob, UnityAds, Chartboost, AppLovin, AdColony, Ogury, FB }

public enum BannerSize { Banner, IABBanner, Leaderboard, MediumRectangle, SmartBanner, Custom }

public enum HeroUnlockCriteria { VirtualCurrency, IAP, Both, LevelBased }
