namespace VirtualTownEngine
{
	public enum TypeTownEvents
	{
		SystemNeedMessage,
		BuildingEngRequest
	}

	public delegate void CallbackEventHandler (object Sender);
}
