/// <summary>
/// The enums of the UI transition system.
/// </summary>
public enum TransitionType { IN, OUT }

public enum SlideInDirection { LEFT, RIGHT, TOP, BOTTOM }

public enum SlideOutDirection { LEFT, RIGHT, TOP, BOTTOM }

public enum PopDirection { HORIZONTAL, VERTICAL, CENTER, REVERSE }

/// <summary>
/// How a view's transition is started: by its controller's call, or when the view starts.
/// </summary>
public enum ActivationType { MANUAL, ON_START }
