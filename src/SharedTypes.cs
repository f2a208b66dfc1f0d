/*
 * Declares the shared enums and two delegate types used across the game, covering ad providers and
 * banner sizes, Google Play status and result codes, purchase and dialog outcomes, and the game's
 * screen states. Where members carry explicit numbers, an integer cast yields exactly those
 * numbers whatever their listing order.
 */
using UnityEngine;

public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC
}

public enum AN_CameraCaptureType
{	
	Thumbnail,
	FullSizePhoto
}

public enum AdLocation
{
	Auto,
	Scoreboard,
	Store,
	StoreCash,
	Repeat,
	InsufficientMoney
}

public enum AdroidActivityResultCodes
{
	/// <summary>
	/// Success is -1 rather than the default value of zero, which means cancelled.
	/// </summary>
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
}

public enum AdsType
{
	Admob,
	Vungle,
	AdColony,
	AdBuddiz,
	Chartboost,
	NONE
}

public enum AndroidDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}

/// <summary>
/// Handler that receives a CEvent argument; EventHandlerFunction takes no arguments.
/// </summary>
public delegate void DataEventHandlerFunction(CEvent e);
public delegate void EventHandlerFunction();

public enum FacebookProfileImageSize
{
	large,
	normal,
	small,
	square
}

/// <summary>
/// Numbering starts at 1, so a zero-initialised GADBannerSize matches no named member.
/// </summary>
public enum GADBannerSize
{
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
}

public enum GADInAppResolution
{
	RESOLUTION_SUCCESS,
	RESOLUTION_FAILURE,
	RESOLUTION_INVALID_PRODUCT,
	RESOLUTION_CANCELLED
}

public enum GPAchievementState
{
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}

public enum GPAchievementType
{
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}

/// <summary>
/// Members are listed in descending order, so casting TODAY gives 0 and ALL_TIME gives 2.
/// </summary>
public enum GPBoardTimeSpan
{
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

public enum GPCollectionType
{
	GLOBAL,
	FRIENDS
}

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public enum GPGameRequestType
{
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}

public enum GPLogLevel
{
	VERBOSE,
	INFO,
	WARNING,
	ERROR
}

/// <summary>
/// Values jump from 7 to 14 and from 15 to 2000, so a member's position is not its number.
/// </summary>
public enum GP_AppStateStatusCodes
{
	STATUS_OK = 0,
	STATUS_INTERNAL_ERROR = 1,
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
	STATUS_DEVELOPER_ERROR = 7,
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}

public enum GP_GamesActivityResultCodes
{
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008
}

public enum GP_QuestSortOrder
{
	SORT_ORDER_RECENTLY_UPDATED_FIRST,
	SORT_ORDER_ENDING_SOON_FIRST
}

public enum GP_QuestState
{
	STATE_UPCOMING = 1,
	STATE_OPEN = 2,
	STATE_ACCEPTED = 3,
	STATE_COMPLETED = 4,
	STATE_EXPIRED = 5,
	STATE_FAILED = 6
}

public enum GP_RTM_MessageType
{
	Reliable,
	Unreliable
}

public enum GP_RTM_PackageType
{
	RELIABLE,
	UNRELIABLE
}

public enum GP_RTM_ParticipantStatus
{
	STATUS_NOT_INVITED_YET,
	STATUS_INVITED,
	STATUS_JOINED,
	STATUS_DECLINED,
	STATUS_LEFT,
	STATUS_FINISHED,
	STATUS_UNRESPONSIVE
}

public enum GP_RTM_RoomStatus
{
	/// <summary>
	/// The default variant is -1 and sits before the zero-based status values.
	/// </summary>
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3
}

/// <summary>
/// NONE comes first, so a GameState that is never assigned reads as NONE.
/// </summary>
public enum GameState
{
	NONE,
	TITLE,
	CREDITS,
	MAINMENU,
	SET_SELECTION,
	STAGE_SELECTION,
	IN_GAME,
	OPTION,
	CONFIRM_OPTION,
	SCOREBOARD,
	POWERUP,
	STORE,
	PopUp,
	SALE,
	STORECASH,
	INSUFPOP,
	CB
}

/// <summary>
/// Female is 0 and therefore the default, while Unknown is 2 despite being listed first.
/// </summary>
public enum GoogleGenger
{
	Unknown = 2,
	Male = 1,
	Female = 0
}

public enum GooglePurchaseState
{
	PURCHASED,
	CANCELED,
	REFUNDED
}
