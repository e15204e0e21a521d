namespace VirtualTownEngine
{
	namespace QuestSystem
	{
		public enum QuestType
		{
			SingleElement
		}

		public enum SignCondition
		{
			ReachTime,
			LevelIsRight,
			ReachInformation,
			PersonPositive,
			PersonNegative,
			ReachChoise,
			ObjectInBag,
			ReachLocation,
			GetingState
		}
	}
}
