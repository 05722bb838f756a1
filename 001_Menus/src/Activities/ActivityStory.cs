/*
 * Tracks progress through numbered stories. A dictionary maps each story id to a Fable holding its
 * current chapter and a finished flag, and every method checks the key first, so unknown ids are
 * ignored or answered with defaults.
 */
namespace Activities {
	public class ActivityStory {
		private System.Collections.Generic.Dictionary<int, Fable> MyStory;

		public ActivityStory() {
			MyStory = new System.Collections.Generic.Dictionary<int, Fable>();
		}

		public void AddStory(int story, int chapter) {
			Fable newStory;
			// Re-adding a known story only overwrites its chapter and keeps its finished flag.
			if (MyStory.ContainsKey(story)) {
				newStory = MyStory[story];
				newStory.Chapter = chapter;
			} else {
				newStory = new Fable(story) { Chapter = chapter };
				MyStory.Add(story, newStory);
			}
		}

		public void UpdateStory(int story) {
			if (MyStory.ContainsKey(story))
				MyStory[story].Chapter++;
		}

		public void FinishStory(int story) {
			if (MyStory.ContainsKey(story))
				MyStory[story].Finished = true;
		}

		public Fable GetStory(int story) {
			if (MyStory.ContainsKey(story))
				return MyStory[story];

			// An unknown id gets a new Fable with story -1 and chapter 1 that is never stored, so
			// changes to it are lost.
			return new Fable(-1);
		}

		public bool HasStory(int story) {
			return MyStory.ContainsKey(story);
		}

		public bool HasFinishedStory(int story) {
			return MyStory.ContainsKey(story) && MyStory[story].Finished;
		}

		public class Fable {
			public readonly int Story;
			public int Chapter;
			public bool Finished;

			public Fable(int story) {
				Story = story;
				Chapter = 1;
				Finished = false;
			}
		}
	}
}
