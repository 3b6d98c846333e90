/*
 * Direction of a swipe gesture, either left or right.
 */
namespace myDepartures
{
    public enum SwipeAction{
        LEFT,
        RIGHT
    }
}
