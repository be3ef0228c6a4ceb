/*
 * Holds one recorded change of one model object: its Id, its type and the property values that
 * differed.
 */
using System.Collections.Generic;

namespace SyncPlanLite.command
{
	public class State
	{
		public State(long id, Dictionary<string, object> pairs, System.Type type)
		{
			Id = id;
			KeyValues = pairs;
			StateType = type;
		}

		public long Id { get; set; }
		/// <summary>
		/// Property name to value, applied by name through FieldUtil.SetPropValue when the state is
		/// restored.
		/// </summary>
		public Dictionary<string, object> KeyValues { get; set; }
		public System.Type StateType { get; set; }
	}
}
