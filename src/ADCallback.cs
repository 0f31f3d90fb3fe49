/// <summary>
/// Receives the rewarded-video results of ADManager.showVideo(ADCallback, int), with the index the
/// video was asked for.
/// </summary>
public interface ADCallback
{
    void onVideoComplete(int index);
    void onVideoFailed(int index);
    void onVideoClose(int index);
    void onVideoShow(int index);
}
