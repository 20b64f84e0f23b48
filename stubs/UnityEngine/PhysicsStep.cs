// Stands in for Unity's physics simulation step: moves rigidbodies, and sends OnCollisionEnter and OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void PhysicsStep()
        {
            PhysicsMotion.Step(Time.fixedDeltaTime);
        }
    }

    internal static class PhysicsMotion
    {
        // Gap kept between a moved box and what stopped it.
        const float Skin = 2e-3f;
        // Boxes this close count as touching for collision messages.
        const float ContactOffset = 1e-2f;

        internal struct MoveHit
        {
            public Collider collider;
            public Vector3 normal, direction;
        }

        // An unordered pair of colliders, compared by reference.
        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o)
            {
                return ((object)a == o.a && (object)b == o.b) || ((object)a == o.b && (object)b == o.a);
            }

            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }

            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        static HashSet<Pair> s_Contacts = new HashSet<Pair>();
        static HashSet<Pair> s_Triggers = new HashSet<Pair>();

        // Moves boxes (that move together) by motion in Unity's controller order: up, sideways with
        // sliding, down. Returns the offset made; hits and flags tell what stopped it.
        // The solid colliders (other than those under ignore) that boxes may meet moving by motion.
        internal static List<Collider> Candidates(Obb[] boxes, Transform ignore, Vector3 motion)
        {
            List<Collider> found = new List<Collider>();
            float reach = motion.magnitude + ContactOffset + Skin;
            for (int i = 0; i < boxes.Length; i++)
                foreach (Collider c in Physics.Gather(ref boxes[i], Vector3.zero, reach, -1, QueryTriggerInteraction.Ignore, ignore))
                    if (!found.Contains(c))
                        found.Add(c);
            return found;
        }

        internal static Vector3 Move(Obb[] boxes, List<Collider> candidates, Vector3 motion, List<MoveHit> hits, out CollisionFlags flags)
        {
            flags = CollisionFlags.None;
            Vector3 offset = Vector3.zero;
            if (motion.y > 0f)
                Pass(boxes, candidates, new Vector3(0f, motion.y, 0f), false, CollisionFlags.Above, hits, ref offset, ref flags);
            Pass(boxes, candidates, new Vector3(motion.x, 0f, motion.z), true, CollisionFlags.Sides, hits, ref offset, ref flags);
            if (motion.y < 0f)
                Pass(boxes, candidates, new Vector3(0f, motion.y, 0f), false, CollisionFlags.Below, hits, ref offset, ref flags);
            return offset;
        }

        static void Pass(Obb[] boxes, List<Collider> candidates, Vector3 disp, bool slide, CollisionFlags flag, List<MoveHit> hits, ref Vector3 offset, ref CollisionFlags flags)
        {
            Vector3 direction = disp.normalized;
            for (int iteration = 0; iteration < (slide ? 4 : 1); iteration++)
            {
                float len = disp.magnitude;
                if (len < 1e-6f)
                    return;
                float t = float.MaxValue;
                Vector3 n = Vector3.zero;
                Collider hit = null;
                for (int i = 0; i < boxes.Length; i++)
                {
                    Obb box = boxes[i];
                    box.c += offset;
                    Collider c = Physics.Sweep(candidates, ref box, disp, true, ref t, ref n);
                    if (c != null)
                        hit = c;
                }
                if (hit == null)
                {
                    offset += disp;
                    return;
                }
                float moved = Math.Max(0f, t * len - Skin);
                offset += disp * (moved / len);
                flags |= flag;
                MoveHit h = new MoveHit();
                h.collider = hit;
                h.normal = n;
                h.direction = direction;
                hits.Add(h);
                if (!slide)
                    return;
                disp = disp * (1f - moved / len);
                disp -= n * Vector3.Dot(disp, n);
            }
        }

        /// <summary>
        /// Only new contacts and new trigger overlaps are found, by comparing this step's pairs
        /// with the last step's. So only OnCollisionEnter and OnTriggerEnter are sent; Unity also
        /// sends OnCollisionStay, OnCollisionExit, OnTriggerStay and OnTriggerExit, and none of
        /// these is sent here.
        /// </summary>
        internal static void Step(float dt)
        {
            PhysicsIndex.Update();
            List<Rigidbody> bodies = new List<Rigidbody>();
            Rigidbody.all.RemoveAll(b => b == null);
            foreach (Rigidbody body in Rigidbody.all)
            {
                if (body.gameObject.activeInHierarchy)
                    bodies.Add(body);
                else
                {
                    body.pendingMove = Vector3.zero;
                    body.pendingAcceleration = Vector3.zero;
                }
            }

            HashSet<Pair> contacts = new HashSet<Pair>();
            for (int i = 0; i < bodies.Count; i++)
                Simulate(bodies[i], dt, contacts);

            List<Pair> entered = new List<Pair>();
            foreach (Pair p in contacts)
                if (!s_Contacts.Contains(p))
                    entered.Add(p);
            s_Contacts = contacts;

            HashSet<Pair> triggers = FindTriggers(bodies);
            List<Pair> triggered = new List<Pair>();
            foreach (Pair p in triggers)
                if (!s_Triggers.Contains(p))
                    triggered.Add(p);
            s_Triggers = triggers;

            for (int i = 0; i < entered.Count; i++)
            {
                Pair p = entered[i];
                if (p.a == null || p.b == null)
                    continue;
                Rigidbody ba = p.a.Body(), bb = p.b.Body();
                SendCollision(p.a, ba, p.b, bb);
                SendCollision(p.b, bb, p.a, ba);
            }
            for (int i = 0; i < triggered.Count; i++)
            {
                Pair p = triggered[i];
                if (p.a == null || p.b == null)
                    continue;
                SendTrigger(p.a, p.b);
                SendTrigger(p.b, p.a);
            }
        }

        // One body: forces, gravity and drag on its velocity, then its boxes swept by the moves made
        // through position plus velocity * dt, stopping on what is in the way.
        static void Simulate(Rigidbody body, float dt, HashSet<Pair> contacts)
        {
            Vector3 pending = body.pendingMove, acceleration = body.pendingAcceleration;
            body.pendingMove = Vector3.zero;
            body.pendingAcceleration = Vector3.zero;
            if (body.isKinematic || body.GetComponent<CharacterController>() != null)
                return;
            Vector3 v = body.velocity + acceleration * dt;
            if (body.useGravity)
                v += Physics.gravity * dt;
            v *= Math.Max(0f, 1f - body.drag * dt);

            Transform t = body.transform;
            List<Obb> list = body.Boxes();
            if (list.Count == 0)
            {
                t.position += v * dt;
                body.velocity = v;
                return;
            }
            Obb[] boxes = list.ToArray();
            for (int i = 0; i < boxes.Length; i++)
                boxes[i].c -= pending;
            Vector3 motion = pending + v * dt;
            List<Collider> candidates = Candidates(boxes, t, motion);
            List<MoveHit> hits = new List<MoveHit>();
            CollisionFlags flags;
            Vector3 offset = Move(boxes, candidates, motion, hits, out flags);
            for (int i = 0; i < hits.Count; i++)
            {
                Vector3 n = hits[i].normal;
                float into = Vector3.Dot(v, n);
                if (into < 0f)
                    v -= n * into;
            }
            body.velocity = v;
            t.position += offset - pending;

            Collider[] colliders = body.GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                Collider c = colliders[i];
                Obb box;
                if (!c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy || c.Body() != body || !c.GetBox(out box))
                    continue;
                box.e += new Vector3(ContactOffset, ContactOffset, ContactOffset);
                for (int j = 0; j < candidates.Count; j++)
                {
                    Collider o = candidates[j];
                    if (o != null && o.enabled && Physics.Overlaps(ref box, o))
                        contacts.Add(new Pair(c, o));
                }
            }
        }

        // Overlaps of a trigger with another collider where one side has a Rigidbody or is a CharacterController.
        static HashSet<Pair> FindTriggers(List<Rigidbody> bodies)
        {
            HashSet<Pair> found = new HashSet<Pair>();
            List<Collider> movers = new List<Collider>();
            List<Transform> roots = new List<Transform>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Collider[] colliders = bodies[i].GetComponentsInChildren<Collider>();
                for (int j = 0; j < colliders.Length; j++)
                    if (colliders[j].Body() == bodies[i])
                    {
                        movers.Add(colliders[j]);
                        roots.Add(bodies[i].transform);
                    }
            }
            foreach (Collider c in Collider.all)
                if (c is CharacterController && !c.m_Destroyed && c.Body() == null)
                {
                    movers.Add(c);
                    roots.Add(c.transform);
                }
            for (int i = 0; i < movers.Count; i++)
            {
                Collider m = movers[i];
                Obb box;
                if (!Physics.Accept(m, -1, QueryTriggerInteraction.Collide) || !m.GetBox(out box))
                    continue;
                Vector3 ext = box.Extent;
                List<Collider> near = PhysicsIndex.Near(box.c - ext, box.c + ext);
                for (int j = 0; j < near.Count; j++)
                {
                    Collider o = near[j];
                    if ((!m.isTrigger && !o.isTrigger) || !Physics.Accept(o, -1, QueryTriggerInteraction.Collide))
                        continue;
                    if (Physics.Under(o.transform, roots[i]))
                        continue;
                    if (Physics.Overlaps(ref box, o))
                        found.Add(new Pair(m, o));
                }
            }
            return found;
        }

        // OnCollisionEnter to the body's object (or the collider's when it has none), about the other side.
        static void SendCollision(Collider self, Rigidbody selfBody, Collider other, Rigidbody otherBody)
        {
            // The Collision holds only the other collider and its body. Unity's Collision also
            // carries contact points, relative velocity and impulse, and none of these exist in
            // this stub.
            Collision collision = new Collision();
            collision.m_Collider = other;
            collision.m_Body = otherBody;
            GameObject target = selfBody != null ? selfBody.gameObject : self.gameObject;
            target.SendMessage("OnCollisionEnter", collision);
        }

        // OnTriggerEnter to the collider's object and to its body's object.
        static void SendTrigger(Collider self, Collider other)
        {
            self.gameObject.SendMessage("OnTriggerEnter", other);
            Rigidbody body = self.Body();
            if (body != null && (object)body.gameObject != self.gameObject)
                body.gameObject.SendMessage("OnTriggerEnter", other);
        }
    }
}
