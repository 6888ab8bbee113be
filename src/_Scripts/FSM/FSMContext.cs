namespace FSM
{
	/// <summary>
	/// Context of each FSM, all the resource or shared data of the states, could be passed in when creating a FSM.
	/// </summary>
	public class FSMContext
	{
		/// <summary>
		/// Name stays null when no name is given.
		/// </summary>
		public FSMContext(string name = null) {
			Name = name;
		}

		public string Name {
			get;
			protected set;
		}
	}
}
