using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.GameSystem.Manager.Base;
using Script.UI.MessageBox;
using Script.UI.Tutorial;

/// <summary>
/// Which tutorials the character has finished (bit flags of E_TutorialType, as the server keeps
/// them) and which one runs now. A tutorial runs through TutorialUIManager; when it ends it names
/// the next one, or NONE, and the town pop-ups that waited for it go on.
/// </summary>
public class TutorialManager : BaseManager<TutorialManager>
{
	/// <summary>
	/// The tutorial running now; NONE when there is none.
	/// </summary>
	public E_TutorialType NowTutorial { get; private set; }

	/// <summary>
	/// Tutorials finished, as bit flags. The Skip flag means the player skipped them all.
	/// </summary>
	private E_TutorialType finishedTutorial = E_TutorialType.NONE;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		NowTutorial = E_TutorialType.NONE;
	}

	protected override void addEvent()
	{
		// Runs first on town entry: a running tutorial holds back the other town pop-ups.
		_addTownAction(TownEvent.E_TownEvent.Tutoria, showTutorial);
	}

	protected override void removeEvent()
	{
	}

	/// <summary>
	/// Back at the title or the character screen: nothing is finished or running any more, and a
	/// tutorial left running (a log out in its middle) takes its screen with it.
	/// </summary>
	protected override void clearServerData()
	{
		finishedTutorial = E_TutorialType.NONE;
		NowTutorial = E_TutorialType.NONE;
		if (TutorialUIManager.IsCreated)
			TutorialUIManager.DestroyUI();
	}

	/// <summary>
	/// The finished flags as the server sends them with the character's extra info.
	/// </summary>
	public void SetTutorial(int tutorialID)
	{
		finishedTutorial = (E_TutorialType)tutorialID;
	}

	private bool isFinished(E_TutorialType tutorialType)
	{
		return (finishedTutorial & tutorialType) == tutorialType;
	}

	/// <summary>
	/// Runs the tutorial whether or not it was finished before, as the help buttons do.
	/// </summary>
	public void StartTutorial(E_TutorialType tutorialType)
	{
		if (tutorialType == E_TutorialType.NONE)
			return;

		NowTutorial = tutorialType;

		if (TutorialUIManager.Instance != null)
		{
			TutorialUIManager.Instance.SetTutorialType(tutorialType);
			return;
		}

		TutorialUIManager.CreateUI(instance =>
		{
			instance.SetTutorialType(tutorialType);
		});
	}

	/// <summary>
	/// Runs the tutorial only the first time: true when it started, false when it was finished
	/// or skipped before or another tutorial is running.
	/// </summary>
	public bool StartFirstTutorial(E_TutorialType tutorialType)
	{
		if (tutorialType == E_TutorialType.NONE || NowTutorial != E_TutorialType.NONE)
			return false;

		if (isFinished(E_TutorialType.Skip) || isFinished(tutorialType))
			return false;

		StartTutorial(tutorialType);
		return true;
	}

	/// <summary>
	/// Called by a tutorial that ends: runs the one it names, or with NONE closes the tutorial UI
	/// and lets the waiting town pop-ups show.
	/// </summary>
	public void NextTutorial(E_TutorialType tutorialType)
	{
		if (tutorialType != E_TutorialType.NONE)
		{
			StartTutorial(tutorialType);
			return;
		}

		NowTutorial = E_TutorialType.NONE;
		if (TutorialUIManager.IsCreated)
			TutorialUIManager.DestroyUI();

		_executeTownAction();
	}

	/// <summary>
	/// Marks the tutorial finished and tells the server (TUTORIAL_FINISH, key "1": all finished
	/// flags). False when it was finished already, so nothing is sent.
	/// </summary>
	public bool SaveTutorial(E_TutorialType tutorialType)
	{
		if (tutorialType == E_TutorialType.NONE || isFinished(tutorialType))
			return false;

		finishedTutorial |= tutorialType;

		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutInt("1", (int)finishedTutorial);
		Protocol.TUTORIAL_FINISH.Send(sendObject, (isSuccess, sfsObject, rCode) =>
		{
			if (!isSuccess)
				MessageBoxUIManager.ShowOK(rCode.Message);
		});
		return true;
	}

	/// <summary>
	/// Town action: a running tutorial keeps the later pop-ups waiting; a player who finished the
	/// intro but not the town tour gets the town tour, one who finished the tour (it is kept before
	/// its chapter notice) but not the first dungeon gets the first dungeon's tutorial.
	/// </summary>
	private bool showTutorial()
	{
		if (NowTutorial != E_TutorialType.NONE)
			return true;

		if (isFinished(E_TutorialType.Town))
			return StartFirstTutorial(E_TutorialType.FirstDungeon);

		if (isFinished(E_TutorialType.Intro))
			return StartFirstTutorial(E_TutorialType.Town);

		return false;
	}
}
