/// <summary>
/// Static relay for reward-video outcomes: RewardVideoFunc passes a success flag and
/// RewardErrorFunc an error code to every subscriber of the matching event, and does nothing when
/// there are none.
/// </summary>
public class EventMessage
{
    public delegate void RewardVideoHandler(bool isOk);
    public delegate void RewardVideoErrorHandler(int code);

    public static event RewardVideoHandler RewardVideo;
    public static event RewardVideoErrorHandler RewardError;

    public static void RewardVideoFunc(bool isOk)
    {
        RewardVideo?.Invoke(isOk);
    }

    public static void RewardErrorFunc(int code)
    {
        RewardError?.Invoke(code);
    }
}
