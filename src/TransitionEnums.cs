/// <summary>
/// Easing directions, ping-pong modes and curve types for transitions.
/// </summary>
public enum TransitionEase { OUT, IN, IN_OUT, OUT_IN }

public enum TransitionPingPong { NONE, INVERS, MIRROR }

public enum TransitionType { NONE, LINEAR, QUAD, CUBIC, QUART, QUINT, SINE, EXPO, CIRC, ELASTIC, BACK, BOUNCE }
