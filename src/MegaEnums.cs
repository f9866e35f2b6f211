/*
 * Option enumerations for a mesh deformation library, covering affected axes, falloff,
 * integrators, interpolation, repeat modes, material presets and weight channels. Also defines
 * MegaModContext, a struct that bundles a bounding box, an offset, a modifiers reference and a
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// Single axes, axis pairs and all three axes, with None last.
/// </summary>
public enum MegaAffect { X, Y, Z, XY, XZ, YZ, XYZ, None }

public enum MegaAlter { Offset, Scale, Both }

public enum MegaAxis { X, Y, Z }

public enum MegaBlendAnimMode { Replace, Additive }

public enum MegaChannel { Red, Green, Blue, Alpha }

public enum MegaDeformType { Old, RayCast, NearPoint }

public enum MegaEffectAxis { X, Y, XY }

public enum MegaFallOff { Gauss, Linear, Point }

public enum MegaHandleType { Position, Free }

public enum MegaHoseSmooth { SMOOTHALL, SMOOTHNONE, SMOOTHSIDES, SMOOTHSEGS }

public enum MegaHoseType { Round, Rectangle, DSection }

/// <summary>
/// Plain Euler, two Verlet variants and a midpoint integrator.
/// </summary>
public enum MegaIntegrator { Euler, Verlet, VerletTimeCorrected, MidPoint }

public enum MegaInterpMethod { None, Linear, Bez }

public enum MegaJobType { Modifier, FaceNormalCalc, VertexNormalCalc, FaceTangentCalc, VertexTangentCalc }

public enum MegaLinkSrc { Position, LocalPosition, Rotation, LocalRotation, Scale, DotRotation, Angle, RotationXY, RotationXZ, RotationYZ }

public enum MegaMeltMat { Ice, Glass, Jelly, Plastic, Custom }

public enum MegaMorphAnimType { Bezier, Hermite }

public enum MegaNormType { Normals, Vertices, Average }

public enum MegaNormalMethod { Unity, Mega }

public enum MegaPaintMode { Add, Subtract, Set, Multiply }

/// <summary>
/// Loop restarts, Clamp holds at the ends, PingPong reverses.
/// </summary>
public enum MegaRepeatMode { Loop, Clamp, PingPong }

public enum MegaRubberType { Custom, SoftRubber, HardRubber, Jelly, SoftLatex }

public enum MegaShapeEase { Linear, Sine }

public enum MegaVolumeType { Box, Sphere }

/// <summary>
/// Like MegaChannel, with None added as a fifth value.
/// </summary>
public enum MegaWeightChannel { Red, Green, Blue, Alpha, None }

/// <summary>
/// Being a struct, assignment copies the fields; mod and go stay references to the same objects.
/// </summary>
public struct MegaModContext
{
    public MegaBox3 bbox;
    public Vector3 Offset;
    public MegaModifiers mod;
    public GameObject go;
}
