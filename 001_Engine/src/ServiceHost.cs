/// <summary>
/// Holds the one shared T behind a static facade, and the description of the host machine.
/// </summary>
public class ServiceHost<T> where T : new()
{
	private static readonly object s_lock = new object();
	private static T s_instance;
	private static HardwareInfo s_current;

	public static T Instance
	{
		get
		{
			lock (s_lock)
			{
				if (s_instance == null)
				{
					s_instance = new T();
				}
				return s_instance;
			}
		}
	}

	/// <summary>
	/// The machine this copy runs on.
	/// </summary>
	public static HardwareInfo Current
	{
		get
		{
			lock (s_lock)
			{
				return s_current ?? (s_current = new HardwareInfo());
			}
		}
	}
}
