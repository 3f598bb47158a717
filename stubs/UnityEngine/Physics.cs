// Stand-in for the Unity 4 engine's physics (UnityEngine), which is not here. No physics engine:
// rigidbodies integrate their forces and velocity each fixed step, every collider is a box from
// its transform, a body pushed into a collider is held out of it and told OnCollisionEnter, Stay
// and Exit, and rays hit those boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		static int pCount;
		[NonSerialized] internal int pId = ++pCount;
		[NonSerialized] internal Vector3 pAcceleration;

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		/// <summary>
		/// The stub stores interpolation and collisionDetectionMode but never reads them, so every
		/// body moves in plain discrete steps, unlike Unity, which interpolates and sweeps fast
		/// bodies according to these settings.
		/// </summary>
		public RigidbodyInterpolation interpolation;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: pAcceleration += force / mass; break;
				case ForceMode.Acceleration: pAcceleration += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

		internal Vector3 Constrain(Vector3 aVector)
		{
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) { aVector.x = 0f; }
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) { aVector.y = 0f; }
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) { aVector.z = 0f; }
			return aVector;
		}

		internal float InverseMass { get { return isKinematic || mass <= 0f ? 0f : 1f / mass; } }

		internal override void OnAdded() { Physics.pBodies.Add(this); }
		internal override void OnRemoved() { Physics.pBodies.Remove(this); }
	}

	public class Collider : Component
	{
		static int pCount;
		[NonSerialized] internal int pId = ++pCount;
		bool pEnabled = true;

		public bool enabled { get { return pEnabled; } set { pEnabled = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform tTransform = transform; tTransform != null; tTransform = tTransform.parent)
				{
					Rigidbody tBody = tTransform.gameObject.rigidbody;
					if (tBody != null) { return tBody; }
				}
				return null;
			}
		}

		/// <summary>
		/// The box this collider fills, in its object's local space.
		/// </summary>
		internal virtual bool LocalBox(out Vector3 aCenter, out Vector3 aSize)
		{
			aCenter = Vector3.zero;
			aSize = Vector3.one;
			return true;
		}

		internal override void OnAdded() { Physics.pColliders.Add(this); }
		internal override void OnRemoved() { Physics.pColliders.Remove(this); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool LocalBox(out Vector3 aCenter, out Vector3 aSize)
		{
			aCenter = center;
			aSize = size;
			return true;
		}
	}

	/// <summary>
	/// This stub treats a mesh collider as a unit box scaled by its transform and ignores any mesh,
	/// unlike Unity, which collides against and raycasts the mesh's own triangles. Its hit
	/// triangleIndex and textureCoord therefore come from the box's faces.
	/// </summary>
	public class MeshCollider : Collider { }

	/// <summary>
	/// This stub treats the capsule as its bounding box, so its corners collide and block rays,
	/// unlike Unity, whose capsule has rounded ends.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		/// <summary>
		/// The capsule's bounding box: a height shorter than the diameter leaves a sphere.
		/// </summary>
		internal override bool LocalBox(out Vector3 aCenter, out Vector3 aSize)
		{
			aCenter = center;
			float tLength = Math.Max(height, radius * 2f);
			aSize = new Vector3(direction == 0 ? tLength : radius * 2f, direction == 1 ? tLength : radius * 2f, direction == 2 ? tLength : radius * 2f);
			return true;
		}
	}

	public struct WheelHit
	{
		public Vector3 point { get; internal set; }
		public float forwardSlip { get; internal set; }
		public float sidewaysSlip { get; internal set; }
	}

	/// <summary>
	/// Keeps its settings; it neither touches the ground nor turns.
	/// </summary>
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public float steerAngle;
		public float rpm { get; internal set; }

		/// <summary>
		/// In this stub the wheel never touches the ground: GetGroundHit always returns false with
		/// an empty hit, and rpm stays zero, unlike Unity, which reports the wheel's contact and
		/// spin.
		/// </summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			return false;
		}

		internal override bool LocalBox(out Vector3 aCenter, out Vector3 aSize)
		{
			aCenter = center;
			aSize = Vector3.zero;
			return false;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }

		/// <summary>
		/// On a mesh collider, the triangle of the box's mesh that was hit; -1 on other colliders.
		/// </summary>
		public int triangleIndex { get; internal set; }
		public Vector2 textureCoord { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static List<Rigidbody> pBodies = new List<Rigidbody>();
		internal static List<Collider> pColliders = new List<Collider>();
		static Dictionary<long, Contact> pTouching = new Dictionary<long, Contact>();
		const float pSkin = 0.01f;

		struct Box
		{
			public Vector3 center;
			public Vector3[] axes;
			public float[] half;
			public Vector3 min;
			public Vector3 max;
		}

		class Contact
		{
			public Collider mine;
			public Collider other;
			public Vector3 point;
			public Vector3 normal;
			public Vector3 relativeVelocity;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		/// <summary>
		/// The nearest enabled collider in the layer mask along the ray; a ray starting inside a
		/// box does not hit it.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 tDirection = direction.normalized;
			if (tDirection.sqrMagnitude < 1e-10f) { return false; }
			bool tHit = false;
			float tNearest = distance;
			foreach (Collider tCollider in pColliders)
			{
				if (!Usable(tCollider) || (layerMask & (1 << tCollider.gameObject.layer)) == 0) { continue; }
				Box tBox;
				if (!GetBox(tCollider, out tBox)) { continue; }
				float tEnter = float.MinValue;
				float tExit = float.MaxValue;
				int tAxis = -1;
				float tSign = 1f;
				bool tMissed = false;
				for (int i = 0; i < 3 && !tMissed; i++)
				{
					float e = Vector3.Dot(tBox.axes[i], origin - tBox.center);
					float f = Vector3.Dot(tBox.axes[i], tDirection);
					if (Math.Abs(f) < 1e-8f)
					{
						if (Math.Abs(e) > tBox.half[i]) { tMissed = true; }
						continue;
					}
					float t1 = (-tBox.half[i] - e) / f;
					float t2 = (tBox.half[i] - e) / f;
					if (t1 > t2) { float tSwap = t1; t1 = t2; t2 = tSwap; }
					if (t1 > tEnter)
					{
						tEnter = t1;
						tAxis = i;
						tSign = f > 0f ? -1f : 1f;
					}
					tExit = Math.Min(tExit, t2);
					if (tEnter > tExit) { tMissed = true; }
				}
				if (tMissed || tAxis < 0 || tEnter < 0f || tEnter > tNearest) { continue; }
				tNearest = tEnter;
				tHit = true;
				RaycastHit tResult = new RaycastHit();
				tResult.point = origin + tDirection * tEnter;
				tResult.normal = tBox.axes[tAxis] * tSign;
				tResult.distance = tEnter;
				tResult.collider = tCollider;
				tResult.triangleIndex = -1;
				if (tCollider is MeshCollider)
				{
					Vector3 tLocal = tResult.point - tBox.center;
					int tU = (tAxis + 1) % 3;
					int tV = (tAxis + 2) % 3;
					float u = Mathf.Clamp01(0.5f + Vector3.Dot(tLocal, tBox.axes[tU]) / (2f * Math.Max(tBox.half[tU], 1e-6f)));
					float v = Mathf.Clamp01(0.5f + Vector3.Dot(tLocal, tBox.axes[tV]) / (2f * Math.Max(tBox.half[tV], 1e-6f)));
					tResult.textureCoord = new Vector2(u, v);
					tResult.triangleIndex = (tAxis * 2 + (tSign > 0f ? 0 : 1)) * 2 + (u + v > 1f ? 1 : 0);
				}
				hitInfo = tResult;
			}
			return tHit;
		}

		static bool Usable(Collider aCollider)
		{
			return !aCollider.pDestroyed && aCollider.enabled && aCollider.gameObject.activeInHierarchy;
		}

		static bool GetBox(Collider aCollider, out Box aBox)
		{
			aBox = new Box();
			Vector3 tCenter, tSize;
			if (!aCollider.LocalBox(out tCenter, out tSize)) { return false; }
			Transform tTransform = aCollider.transform;
			Quaternion tRotation = tTransform.rotation;
			Vector3 tScale = tTransform.lossyScale;
			aBox.center = tTransform.TransformPoint(tCenter);
			aBox.axes = new Vector3[] { tRotation * Vector3.right, tRotation * Vector3.up, tRotation * Vector3.forward };
			aBox.half = new float[] { Math.Abs(tScale.x * tSize.x) * 0.5f, Math.Abs(tScale.y * tSize.y) * 0.5f, Math.Abs(tScale.z * tSize.z) * 0.5f };
			Vector3 tExtent = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				tExtent += new Vector3(Math.Abs(aBox.axes[i].x), Math.Abs(aBox.axes[i].y), Math.Abs(aBox.axes[i].z)) * aBox.half[i];
			}
			aBox.min = aBox.center - tExtent;
			aBox.max = aBox.center + tExtent;
			return true;
		}

		/// <summary>
		/// Separating axes: whether the boxes touch, how deep, and the normal from b towards a.
		/// </summary>
		static bool Overlap(Box a, Box b, out Vector3 aNormal, out float aDepth)
		{
			aNormal = Vector3.up;
			aDepth = float.MaxValue;
			Vector3 tDistance = a.center - b.center;
			List<Vector3> tAxes = new List<Vector3>(15);
			tAxes.AddRange(a.axes);
			tAxes.AddRange(b.axes);
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++) { tAxes.Add(Vector3.Cross(a.axes[i], b.axes[j])); }
			}
			foreach (Vector3 tRawAxis in tAxes)
			{
				if (tRawAxis.sqrMagnitude < 1e-6f) { continue; }
				Vector3 tAxis = tRawAxis.normalized;
				float tReachA = 0f;
				float tReachB = 0f;
				for (int i = 0; i < 3; i++)
				{
					tReachA += Math.Abs(Vector3.Dot(a.axes[i], tAxis)) * a.half[i];
					tReachB += Math.Abs(Vector3.Dot(b.axes[i], tAxis)) * b.half[i];
				}
				float tAlong = Vector3.Dot(tDistance, tAxis);
				float tOverlap = tReachA + tReachB - Math.Abs(tAlong);
				if (tOverlap < -pSkin) { return false; }
				if (tOverlap < aDepth - 1e-5f)
				{
					aDepth = tOverlap;
					aNormal = tAlong < 0f ? -tAxis : tAxis;
				}
			}
			return true;
		}

		static Vector3 ClosestPoint(Box aBox, Vector3 aPoint)
		{
			Vector3 tResult = aBox.center;
			for (int i = 0; i < 3; i++)
			{
				float tAlong = Mathf.Clamp(Vector3.Dot(aPoint - aBox.center, aBox.axes[i]), -aBox.half[i], aBox.half[i]);
				tResult += aBox.axes[i] * tAlong;
			}
			return tResult;
		}

		/// <summary>
		/// One fixed step: integrate the bodies, hold them out of what they touch, then send the
		/// collision messages (the ended contacts first).
		/// </summary>
		internal static void Step(float aDelta)
		{
			foreach (Rigidbody tBody in pBodies.ToArray())
			{
				if (!tBody.pDestroyed && tBody.gameObject.activeInHierarchy) { Integrate(tBody, aDelta); }
			}
			Dictionary<long, Contact> tTouching = new Dictionary<long, Contact>();
			Collider[] tColliders = pColliders.ToArray();
			Box[] tBoxes = new Box[tColliders.Length];
			bool[] tHasBox = new bool[tColliders.Length];
			Rigidbody[] tOwners = new Rigidbody[tColliders.Length];
			for (int i = 0; i < tColliders.Length; i++)
			{
				tHasBox[i] = Usable(tColliders[i]) && GetBox(tColliders[i], out tBoxes[i]);
				if (tHasBox[i]) { tOwners[i] = tColliders[i].attachedRigidbody; }
			}
			for (int i = 0; i < tColliders.Length; i++)
			{
				Rigidbody tBody = tOwners[i];
				if (!tHasBox[i] || tBody == null) { continue; }
				for (int j = 0; j < tColliders.Length; j++)
				{
					if (i == j || !tHasBox[j]) { continue; }
					Rigidbody tOther = tOwners[j];
					if (tOther == tBody || (tOther != null && tOther.pId < tBody.pId)) { continue; }
					if (tBoxes[i].max.x < tBoxes[j].min.x - pSkin || tBoxes[i].min.x > tBoxes[j].max.x + pSkin ||
						tBoxes[i].max.y < tBoxes[j].min.y - pSkin || tBoxes[i].min.y > tBoxes[j].max.y + pSkin ||
						tBoxes[i].max.z < tBoxes[j].min.z - pSkin || tBoxes[i].min.z > tBoxes[j].max.z + pSkin) { continue; }
					Vector3 tNormal;
					float tDepth;
					if (!Overlap(tBoxes[i], tBoxes[j], out tNormal, out tDepth)) { continue; }
					Contact tContact = new Contact();
					tContact.mine = tColliders[i];
					tContact.other = tColliders[j];
					tContact.normal = tNormal;
					tContact.relativeVelocity = tBody.velocity - (tOther == null ? Vector3.zero : tOther.velocity);
					if (tDepth > 0f)
					{
						Separate(tBody, tOther, tNormal, tDepth);
						GetBox(tColliders[i], out tBoxes[i]);
						if (tOther != null) { GetBox(tColliders[j], out tBoxes[j]); }
					}
					tContact.point = ClosestPoint(tBoxes[j], tBoxes[i].center);
					tTouching[Key(tColliders[i], tColliders[j])] = tContact;
				}
			}
			foreach (KeyValuePair<long, Contact> tEnded in pTouching)
			{
				if (!tTouching.ContainsKey(tEnded.Key)) { Send(tEnded.Value, "OnCollisionExit"); }
			}
			foreach (KeyValuePair<long, Contact> tNow in tTouching)
			{
				Send(tNow.Value, pTouching.ContainsKey(tNow.Key) ? "OnCollisionStay" : "OnCollisionEnter");
			}
			pTouching = tTouching;
		}

		static long Key(Collider a, Collider b) { return ((long)a.pId << 32) | (uint)b.pId; }

		static void Integrate(Rigidbody aBody, float aDelta)
		{
			if (aBody.isKinematic)
			{
				aBody.pAcceleration = Vector3.zero;
				return;
			}
			Vector3 tVelocity = aBody.velocity + aBody.pAcceleration * aDelta;
			if (aBody.useGravity) { tVelocity += gravity * aDelta; }
			if (aBody.drag > 0f) { tVelocity *= 1f / (1f + aBody.drag * aDelta); }
			aBody.velocity = aBody.Constrain(tVelocity);
			aBody.pAcceleration = Vector3.zero;
			aBody.transform.position += aBody.velocity * aDelta;
			// In this stub any one FreezeRotation flag stops all spin, unlike Unity, which freezes
			// only the axes that are named.
			if (!aBody.freezeRotation && (aBody.constraints & RigidbodyConstraints.FreezeRotation) == 0 && aBody.angularVelocity.sqrMagnitude > 1e-8f)
			{
				Vector3 tSpin = aBody.angularVelocity;
				aBody.transform.rotation = Quaternion.AngleAxis(tSpin.magnitude * aDelta * Mathf.Rad2Deg, tSpin) * aBody.transform.rotation;
				aBody.angularVelocity = tSpin * (1f / (1f + aBody.angularDrag * aDelta));
			}
		}

		/// <summary>
		/// Moves the two apart by their masses (all of it for a body against a static collider)
		/// and takes away the speed with which they meet.
		/// </summary>
		static void Separate(Rigidbody aBody, Rigidbody anOther, Vector3 aNormal, float aDepth)
		{
			float tInverseA = aBody.InverseMass;
			float tInverseB = anOther == null ? 0f : anOther.InverseMass;
			float tTotal = tInverseA + tInverseB;
			if (tTotal <= 0f) { return; }
			aBody.transform.position += aBody.Constrain(aNormal * (aDepth * tInverseA / tTotal));
			if (anOther != null) { anOther.transform.position -= anOther.Constrain(aNormal * (aDepth * tInverseB / tTotal)); }
			Vector3 tRelative = aBody.velocity - (anOther == null ? Vector3.zero : anOther.velocity);
			float tClosing = Vector3.Dot(tRelative, aNormal);
			if (tClosing >= 0f) { return; }
			// In this stub the impulse only removes the closing speed along the normal, so there
			// is no bounce and no friction. Unity applies the colliders' physic materials, whose
			// default friction slows sliding bodies.
			float tImpulse = -tClosing / tTotal;
			aBody.velocity = aBody.Constrain(aBody.velocity + aNormal * (tImpulse * tInverseA));
			if (anOther != null) { anOther.velocity = anOther.Constrain(anOther.velocity - aNormal * (tImpulse * tInverseB)); }
		}

		static void Send(Contact aContact, string aMessage)
		{
			if (aContact.mine.pDestroyed || aContact.other.pDestroyed) { return; }
			bool tExit = aMessage == "OnCollisionExit";
			Collision tMine = new Collision();
			tMine.collider = aContact.other;
			tMine.relativeVelocity = aContact.relativeVelocity;
			tMine.contacts = tExit ? new ContactPoint[0] : new ContactPoint[] { new ContactPoint() { point = aContact.point, normal = aContact.normal, thisCollider = aContact.mine, otherCollider = aContact.other } };
			Rigidbody tMyBody = aContact.mine.attachedRigidbody;
			Engine.SendCollision(tMyBody != null ? tMyBody.gameObject : aContact.mine.gameObject, aMessage, tMine);
			if (aContact.mine.pDestroyed || aContact.other.pDestroyed) { return; }
			Collision tTheirs = new Collision();
			tTheirs.collider = aContact.mine;
			tTheirs.relativeVelocity = -aContact.relativeVelocity;
			tTheirs.contacts = tExit ? new ContactPoint[0] : new ContactPoint[] { new ContactPoint() { point = aContact.point, normal = -aContact.normal, thisCollider = aContact.other, otherCollider = aContact.mine } };
			Rigidbody tTheirBody = aContact.other.attachedRigidbody;
			Engine.SendCollision(tTheirBody != null ? tTheirBody.gameObject : aContact.other.gameObject, aMessage, tTheirs);
		}
	}
}
