namespace evil.words.overworld {
	/// <summary>
	/// ArriveAt is 0 and so the trigger of an unset field.
	/// </summary>
	public enum NodeActionTrigger {
		ArriveAt,
		Leave,
		TeleportIn,
		TeleportOut,
		ArrivingOrHavePassed,
		LeavingOrHavePassed
	}
}
