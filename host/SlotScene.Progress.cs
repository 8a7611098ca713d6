// The slot scene's progress extras: the music and sound toggles and the buttons that open the daily missions.
using UnityEngine;

namespace Host
{
	public static partial class SlotScene
	{
		static void ProgressArea()
		{
			// Music and sound toggles (checked = muted), shown in the lobby and on the machine.
			var go = Build.Go("MusicAndSound_Buttons", msNGUI);
			var toggles = go.AddComponent<MusicAndSound_ButtonsController>();
			toggles.mButtonToggle_Music = Build.Comp<UIToggle>("MusicToggle", go);
			toggles.mButtonToggle_Sound = Build.Comp<UIToggle>("SoundToggle", go);
			EventDelegate.Add(toggles.mButtonToggle_Music.onChange, () => MusicAndSound_ButtonsController.GetInstance().MusicToggled());
			EventDelegate.Add(toggles.mButtonToggle_Sound.onChange, () => MusicAndSound_ButtonsController.GetInstance().SoundToggled());

			// The daily missions (or "all done") banner opens from the lobby and from the machine.
			Build.Button("TasksButton", msLobbyUI, OpenTasks);
			Build.Button("TasksButton", msSlotUI, OpenTasks);
		}

		static void OpenTasks()
		{
			SoundSystem.GetInstance().OnButtonClickSound();
			TasksController.GetInstance().ShowTasksInfoBanner_Or_NoTaskBanner();
		}
	}
}
