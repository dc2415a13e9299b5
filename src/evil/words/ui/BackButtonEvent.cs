namespace evil.words.ui {
	/// <summary>
	/// Definition of a GetKeyUp(KeyCode.Escape) event.
	/// </summary>
	/// <returns>True to consume the event. False to allow a different conditions to respond to the event.</returns>
	public delegate bool BackButtonEvent();
}
