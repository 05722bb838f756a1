/*
 * Pairs an action type with an integer value in a serializable object that holds no logic of its
 * own.
 */
using System;
using Types.Comparers;

namespace AI {

	[Serializable]
	public class AiAction {

		public ActionType ActionType;
		public int Value;

		public AiAction(ActionType actionType, int value) {
			ActionType = actionType;
			Value = value;
		}

	}
}
