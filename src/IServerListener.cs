/// <summary>
/// Receives the result of a ServerCaller request.
/// </summary>
public interface IServerListener
{
    void DoReceiveServerCallerResult(string result, ServerCaller.CallState state);
}
