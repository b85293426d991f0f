/*
 * Activity kinds numbered from 1 upward; NONE (9999) means no activity view.
 */
using XLua;

public enum ACTIVTY_TYPE
{
    ACTIVITY_GIFT = 1,
    ACTIVITY_NEWS,
    ACTIVITY_SOLDIERS,
    ACTIVITY_TECHNOLOG,
    ACTIVITY_BUILDING,
    ACTIVITY_BUFFER,
    ACTIVITY_CONSUMER,
    NONE = 9999
}
