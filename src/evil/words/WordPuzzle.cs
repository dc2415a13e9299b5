using System;
using evil.words.models;

namespace evil.words
{
	/// <summary>
	/// One puzzle of the level data: a question, the two answer words and the letter tiles that
	/// spell them. Puzzles are compared by reference, so each is created once, when the data loads.
	/// </summary>
	public class WordPuzzle
	{
		public string Id { get; private set; }
		public string Next { get; private set; }
		public Question Question { get; private set; }
		public Answer[] Answers { get; private set; }
		public Tile[] TileData { get; private set; }

		/// <summary>
		/// Seconds on the clock for a timed puzzle; 0 means the puzzle is not timed.
		/// </summary>
		public int TimeDuration { get; private set; }

		/// <summary>
		/// Tile texts in the order the tutorial places them; null for puzzles without a lesson.
		/// </summary>
		public string[] AnswerOrder { get; private set; }

		public WordPuzzle(Question question, Answer[] answers, Tile[] tiles, string id, string next, int timeDuration, string[] answerOrder)
		{
			Question = question;
			Answers = answers;
			TileData = tiles;
			Id = id;
			Next = next;
			TimeDuration = timeDuration;
			AnswerOrder = answerOrder;
		}

		/// <summary>
		/// The answer words joined by a space, e.g. "FAT CAT", as analytics report them.
		/// </summary>
		public string Answer
		{
			get { return string.Join(" ", Array.ConvertAll(Answers, a => a.text)); }
		}
	}
}
