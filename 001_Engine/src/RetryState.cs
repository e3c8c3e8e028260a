/// <summary>
/// Holds a pending flag and a counter, starting at false and zero.
/// </summary>
public class RetryState
{
  public bool IsPending;
  public int RetryCount;

  public RetryState()
  {
    this.IsPending = false;
    this.RetryCount = 0;
  }
}
