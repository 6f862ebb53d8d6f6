namespace LaunchPad.Model
{
	/// <summary>
	/// Plain data holder with no logic; every member may be null.
	/// </summary>
	public class AreaResult
	{
		//
		// 摘要:
		//     获取或设置id。
		//
		// 返回结果:
		//     id。
		public string Id { get; set; }

		//
		// 摘要:
		//     获取或设置name。
		//
		// 返回结果:
		//     name。
		public string Name { get; set; }

		//
		// 摘要:
		//     获取或设置Project。
		//
		// 返回结果:
		//     Project。
		public UserProject Project { get; set; }
	}
}
