/*
 * Declares void callback delegates taking zero to three arguments and a set of standalone enums
 * for modes, axes, shapes, loft rules, hose smoothing, image formats and rope solvers. None of
 * these types holds behaviour. Every enum numbers its members from zero in declaration order.
 * MeshShapeType and MegaHoseSmooth state the zero explicitly, and the others get it by default.
 * Inserting or reordering members therefore changes the integer value of every later member.
 */
using System;
using UnityEngine;

public delegate void OVRCallback();
/// <summary>
/// The generic overloads share the name OVRCallback and differ only in type-argument count, so the
/// number of type arguments picks the delegate.
/// </summary>
public delegate void OVRCallback<T>(T arg1);
public delegate void OVRCallback<T,U>(T arg1, U arg2);
public delegate void OVRCallback<T,U,V>(T arg1, U arg2, V arg3);

public enum MegaPlanarMode { Normal, Local, World }
public enum MegaFrameMethod { Old, New }

public enum MeshShapeType
{
	Fill = 0,
	Tube,
	Box,
	Ribbon
}
public enum MegaHoseType
{
	Round,
	Rectangle,
	DSection
}

public enum MegaAxis { X, Y, Z }

public enum MegaRepeatMode
{
	Loop,
	Clamp,
	PingPong,
	None,
}

public enum MegaFollowMode
{
	Alpha,
	Distance
}

public enum MegaWalkMode
{
    Alpha,
    Distance
}

public enum MegaLoftType
{
	Simple,
	Complex,
	Clone,
	CloneRules,
	CloneSimple,
	CloneSpline,
	CloneSplineRules,
	CloneSplineSimple,
	Scatter,
	ScatterSimple,
	ScatterSpline
}

public enum MegaLoftEaseType
{
	Sine,
	Expo,
	Circ,
	Quad,
	Cubic,
	Quart,
	Quint,
	Back,
	Square,
	Lerp
}

public enum MegaHoseSmooth
{
	SMOOTHALL = 0,
	SMOOTHNONE,
	SMOOTHSIDES,
	SMOOTHSEGS
}

public enum IMGFormat 
{ 
	Tga, 
	Jpg 
}

public enum MegaRopeType
{
	Rope,
	Chain,
	Hose,
	Object
}
public enum MegaRopeSolverType { Euler, Verlet }

public enum MegaLoftRuleType
{
	Start,
	End,
	Filler,
	Regular,
	Placed,
}
public enum MegaLoftUVOrigin { SplineStart, LoftStart }

public enum MegaHandleType { Position, Free }
