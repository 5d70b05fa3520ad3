/*
 * Game module that sets up a session. Start subscribes room logic to room activation, seeds the
 * map, loads options and opens the mobile and start pages. Reset replaces per-run state and
 * rebuilds the map from room 0. Update reopens the start page on Escape, using isOptionPageShow as
 * its guard. Global exposes gameInfo, inputInfo and keyMap by reading these fields live.
 */
using GARMEREL.Frame;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game : GameBase
{
	public KeyMap keyMap;
	Controller.MapController mapController;

	public GameLogic.Models.GameInfo gameInfo = new GameLogic.Models.GameInfo();
	public GameLogic.Models.InputInfo inputInfo = new GameLogic.Models.InputInfo();

	/// <summary>
	/// 游戏功能模块开始
	/// 需手动管理需要加载的游戏项
	/// </summary>
	public override void Start()
	{
		keyMap = Global.Main.gameObject.GetComponent<KeyMap>();
		// mapController is assigned only here, so Reset depends on Start having run first.
		mapController = controllerManager.GetController<Controller.MapController>();
		mapController.onRoomActivated += new GameLogic.RoomLogic().RoomActivated;

		// 加几个场景用于一开始测试
		mapController.AppendRoom(5);

		Global.GameInfo.LoadOption();

		Global.GetManager<GARMEREL.Frame.Manager.Managers.PageManager.PageManager>().OpenPage(PageConst.MOBILE_PAGE, null);
		Global.GetManager<GARMEREL.Frame.Manager.Managers.PageManager.PageManager>().OpenPage(PageConst.START_PAGE, null);

		// Setting this after opening the start page stops Update from opening the page a second
		// time on Escape.
		Global.GameInfo.isOptionPageShow = true;
	}

	public void Reset()
	{
		gameInfo = new GameLogic.Models.GameInfo();
		inputInfo = new GameLogic.Models.InputInfo();
		// Global.GameInfo now returns the new object, so the options are loaded into it again.
		Global.GameInfo.LoadOption();

		mapController.Clear();
		mapController.AppendRoom(0);
		Global.GameInfo.isInGame = true;

		Global.GetController<Controller.PlayerController>().Reset();
	}

	/// <summary>
	/// 游戏功能模块退出
	/// </summary>
	public override void Exit()
	{
	}

	public override void Update(float deltaTime)
	{
		if (!Global.GameInfo.isOptionPageShow && Input.GetKeyDown(KeyCode.Escape))
		{
			Global.GetManager<GARMEREL.Frame.Manager.Managers.PageManager.PageManager>().OpenPage(PageConst.START_PAGE, null);
			Global.GameInfo.isOptionPageShow = true;
		}

		if (Input.GetKeyDown(KeyCode.N))
		{
			// Debug key: logs the first character name from the config table at error level.
			Debug.LogError(Global.ConfigManager.TableConfig.Character[0].name);
		}
	}

	/// <summary>
	/// 游戏功能每个固定间隔刷新--具体参考unity的FixedUpdate
	/// </summary>
	/// <param name="deltaTime">固定间隔时间</param>
	public override void FixedUpdate(float deltaTime)
	{
	}
}
