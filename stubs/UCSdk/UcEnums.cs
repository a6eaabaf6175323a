// Stand-in of the UC game SDK's Unity enums for running the game's scripts outside Unity (not the SDK's code).
public enum UcSdkLogLevel { }
public enum UcLoginUi { Widget }
public enum UcFloatButtonPlace { NdToolBarTopLeft, NdToolBarLeftMid, NdToolBarBottomLeft, NdToolBarTopRight, NdToolBarRightMid, NdToolBarBottomRight }
