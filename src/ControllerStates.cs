/// <summary>
/// Lists the controller's lifecycle states, and the trailing comments describe what each state
/// covers. Members take the default values 0 through 8 in declaration order, so inserting one
/// shifts the numbers of all those after it.
/// </summary>
public enum ControllerStates {
	Idle,			//playerprefs loaded, city map loaded, hud loaded
	End,			//playerprefs saved, city map unloaded, hud hidden
	Initialization, //ready to start a chapter
	Minigame,		//load battlemap
	Prebuild,		//battlemap finished, load 3d comic, setup first panel of 3d comic
	PrebuildFinish,	//finishing up the 3d prebuild, pause the comic and wait for the player to touch the screen
	Start,			//change the 2d comic hud to 3d comic hud and start the comic
	Wait,			//wait until server response with score finished. than set state to minigame
	InitializingChapter,//this is the loading not within chapter 1! it can be removed if the loading is not required
}
