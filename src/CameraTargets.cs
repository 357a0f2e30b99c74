/// <summary>
/// Named camera targets, numbered 0 to 6 in declaration order.
/// </summary>
public enum CameraTargets{
	Target_Hack,
	Target_3_01,
	Target_7_06,
	Target_7_10,
	Target_8_07,
	Target_9_9,
	Target_10_46,
}
