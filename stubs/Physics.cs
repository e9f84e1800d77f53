// Stand-in for the Unity engine's physics: a body of mass 1 that falls to a floor at y = 0, bounces
// with loss, is slowed by drag and by the floor, and sleeps once it barely moves or spins.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private const float Gravity = 9.81f;
        private const float Bounciness = 0.5f;          // Share of the falling speed kept by a bounce.
        private const float Drag = 0.1f;                // Share of the motion and spin lost per second.
        private const float FloorFriction = 3f;         // Share lost per second while on the floor.
        private const float SleepSpeed = 0.05f;

        public Vector3 velocity;                        // Metres per second.
        public Vector3 angularVelocity;                 // Radians per second.

        // The stand-in applies every force as an impulse.
        public void AddForce(Vector3 force)
        {
            velocity += force;
        }

        public void AddTorque(Vector3 torque)
        {
            angularVelocity += torque;
        }

        internal void Step(float deltaTime)
        {
            Vector3 position = transform.position;
            if (position.y <= 0f && velocity == Vector3.zero && angularVelocity == Vector3.zero)
            {
                return;
            }

            velocity.y -= Gravity * deltaTime;
            position += velocity * deltaTime;
            float slowing = Drag;
            if (position.y <= 0f)
            {
                position.y = 0f;
                velocity.y = -velocity.y * Bounciness;
                if (velocity.y < 1f)
                {
                    velocity.y = 0f;
                }
                slowing += FloorFriction;
            }
            velocity *= Math.Max(0f, 1f - slowing * deltaTime);
            angularVelocity *= Math.Max(0f, 1f - slowing * deltaTime);
            transform.position = position;

            float spin = angularVelocity.magnitude;
            if (spin > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(spin * deltaTime * 180f / MathF.PI, angularVelocity) * transform.rotation;
            }

            // At rest on the floor both are exactly zero.
            if (position.y <= 0f && velocity.magnitude < SleepSpeed && spin < SleepSpeed)
            {
                velocity = angularVelocity = Vector3.zero;
            }
        }
    }

    public class Collider : Component
    {
    }
}
