namespace evil.words.ui {
	/// <summary>
	/// Determines how to ask the user a question. For yes/no questions, <see cref="AskType.YESNO"/>, or if the user must provide custom input,
	/// <see cref="AskType.USER_INPUT"/>.
	/// </summary>
	public enum AskType {
		/// <summary>
		/// YESNO is 0, so an unset AskType asks a yes/no question.
		/// </summary>
		YESNO,
		USER_INPUT,
	}
}
