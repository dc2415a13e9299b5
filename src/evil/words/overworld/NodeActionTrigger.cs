namespace evil.words.overworld {
	/// <summary>
	/// Arrive is 0 and so the trigger of an unset field.
	/// </summary>
	public enum NodeActionTrigger {
		Arrive,
		Leave,
		TeleportIn,
		TeleportOut,
		ArrivingOrHavePassed,
		LeavingOrHavePassed
	}
}
