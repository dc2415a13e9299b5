namespace evil.words.ui {
	/// <summary>
	/// The type of Dialog.
	/// </summary>
	public enum DialogId {
		/// <summary>
		/// WIN_LEVEL is 0; adding ids anywhere but the end renumbers every id after the insertion
		/// point.
		/// </summary>
		WIN_LEVEL,
		DEBUG_MENU,
		TESTER_SURVEY,
		HINT_MINT,
		SYSTEM_ALERT,
		BADGE,
		POPUP_MENU,
	}
}
