/*
 * A process-wide singleton holding one flag, false at first, that records whether string resources
 * have been registered.
 */
namespace SearchAddIns
{
	/// <summary>记录字符串资源是否已注册</summary>
	public class JudgeResourceRegistered
	{
		private static JudgeResourceRegistered m_Instance = new JudgeResourceRegistered();
		public static JudgeResourceRegistered Instance
		{
			get { return m_Instance; }
		}

		private bool m_Registered;
		public bool Registered
		{
			get { return m_Registered; }
			set { m_Registered = value; }
		}
	}
}
