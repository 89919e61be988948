using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using RallaNo.GameWorld;

namespace RallaNo.Camera
{
    /// <summary>
    /// The game camera. It looks at a point (or a character) from an angle and distance, glides between such
    /// views over a number of seconds, then stays or follows its character. Angles are degrees; the world is
    /// Y-down (2D world X/Y = 3D X/Y) and the camera sits on the +Z side.
    /// </summary>
    public class SmartCamera
    {
        /// <summary>
        /// A view to glide to: look at Point (or Character), from Offset with Up, over fSeconds (and zoom to fFOV).
        /// </summary>
        struct Move
        {
            public Vector3 Point;
            public GameEntity Character;
            public Vector3 Offset;
            public Vector3 Up;
            public float fSeconds;
            public float fFOV;
        }

        public static SmartCamera Cam = new SmartCamera();

        public Matrix View;
        public Matrix Projection;
        public BoundingFrustum ViewFustrum = null;
        public CameraMode CameraMode = CameraMode.Free;
        public GameEntity FollowTarget = null;
        public Vector3 Position = new Vector3(0, 0, 800);
        public float CurrentFOV = 30;
        public float TargetFOV = 30;
        public float StartFOV = 30;

        Vector3 LookAt = new Vector3(0);
        Vector3 Up = new Vector3(0, -1, 0);
        Vector3 Offset = new Vector3(0, 0, 800);

        Queue<Move> MoveQueue = new Queue<Move>();
        Move CurrentMove;
        bool bMoving = false;
        TimeSpan MoveStart;
        Vector3 FromPosition, FromLookAt, FromUp;
        GameEntity Character = null;

        TimeSpan ZoomStart;
        float fZoomSeconds = 0;

        public void Init()
        {
            CameraMode = CameraMode.Free;
            FollowTarget = null;
            Character = null;
            MoveQueue.Clear();
            bMoving = false;
            CurrentFOV = TargetFOV = StartFOV = 30;
        }

        static Move MakeMove(Vector3 point, GameEntity character, Quaternion rotation, float seconds, float distance, float fov)
        {
            Matrix turn = Matrix.CreateFromQuaternion(rotation);
            Move move = new Move();
            move.Point = point;
            move.Character = character;
            move.Offset = Vector3.Transform(new Vector3(0, 0, distance), turn);
            move.Up = Vector3.Transform(new Vector3(0, -1, 0), turn);
            move.fSeconds = seconds;
            move.fFOV = fov;
            return move;
        }

        static Quaternion Angles(float pitch, float yaw, float roll)
        {
            return Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(yaw), MathHelper.ToRadians(pitch), MathHelper.ToRadians(roll));
        }

        void Begin(Move move, TimeSpan start)
        {
            FromPosition = Position;
            FromLookAt = LookAt;
            FromUp = Up;
            CurrentMove = move;
            MoveStart = start;
            bMoving = true;
            CameraMode = CameraMode.MovingToPoint;
            if (move.fFOV > 0)
                ZoomTo(start, move.fFOV, move.fSeconds);
        }

        /// <summary>
        /// (time, point to look at, pitch, yaw, roll, seconds to get there, distance from the point).
        /// </summary>
        public void MoveToPointAtAngle(GameTime time, Vector3 point, float pitch, float yaw, float roll, float seconds, float distance)
        {
            MoveToPointAtAngle(time, point, Angles(pitch, yaw, roll), seconds, distance);
        }

        /// <summary>
        /// (time, point to look at, turn of the view, seconds to get there, distance from the point).
        /// </summary>
        public void MoveToPointAtAngle(GameTime time, Vector3 point, Quaternion rotation, float seconds, float distance)
        {
            MoveQueue.Clear();
            Begin(MakeMove(point, null, rotation, seconds, distance, 0), time.TotalGameTime);
        }

        /// <summary>
        /// (point to look at, pitch, yaw, roll, seconds, distance, field of view): starts after the moves before it.
        /// </summary>
        public void QueueMoveToAngle(Vector3 point, float pitch, float yaw, float roll, float seconds, float distance, float fov)
        {
            MoveQueue.Enqueue(MakeMove(point, null, Angles(pitch, yaw, roll), seconds, distance, fov));
        }

        /// <summary>
        /// (time, character, pitch, yaw, roll, seconds, distance): glides to the character, then follows
        /// FollowTarget (or this character while FollowTarget is null).
        /// </summary>
        public void MoveToCharacterAtAngle(GameTime time, GameEntity character, float pitch, float yaw, float roll, float seconds, float distance)
        {
            MoveQueue.Clear();
            Begin(MakeMove(new Vector3(0), character, Angles(pitch, yaw, roll), seconds, distance, 0), time.TotalGameTime);
        }

        /// <summary>
        /// (time, field of view to reach, seconds to reach it); asking again for the same view changes nothing.
        /// </summary>
        public void ZoomTo(GameTime time, float fov, float seconds)
        {
            ZoomTo(time.TotalGameTime, fov, seconds);
        }

        void ZoomTo(TimeSpan start, float fov, float seconds)
        {
            if (fov == TargetFOV)
                return;
            StartFOV = CurrentFOV;
            TargetFOV = fov;
            ZoomStart = start;
            fZoomSeconds = seconds;
        }

        /// <summary>
        /// Share of a glide started at start lasting seconds, smoothed; 1 once over.
        /// </summary>
        static float Progress(TimeSpan now, TimeSpan start, float seconds)
        {
            float f = seconds > 0 ? (float)(now - start).TotalSeconds / seconds : 1f;
            if (f >= 1f)
                return 1f;
            if (f <= 0f)
                return 0f;
            return f * f * (3f - 2f * f);
        }

        static Vector3 Blend(Vector3 from, Vector3 to, float f)
        {
            return new Vector3(MathHelper.Lerp(from.X, to.X, f), MathHelper.Lerp(from.Y, to.Y, f), MathHelper.Lerp(from.Z, to.Z, f));
        }

        static Vector3 Target(Move move)
        {
            return move.Character != null ? new Vector3(move.Character.Position, 0) : move.Point;
        }

        /// <summary>
        /// Places the camera for the frame's game time; calling it again for the same time changes nothing.
        /// </summary>
        public void Update(GameTime time)
        {
            TimeSpan now = time.TotalGameTime;
            while (bMoving || MoveQueue.Count > 0)
            {
                if (!bMoving)
                    Begin(MoveQueue.Dequeue(), now);

                float f = Progress(now, MoveStart, CurrentMove.fSeconds);
                Vector3 target = Target(CurrentMove);
                LookAt = Blend(FromLookAt, target, f);
                Position = Blend(FromPosition, target + CurrentMove.Offset, f);
                Up = Blend(FromUp, CurrentMove.Up, f);
                if (f < 1f)
                    break;

                bMoving = false;
                Offset = CurrentMove.Offset;
                Character = CurrentMove.Character;
                CameraMode = Character != null ? CameraMode.FollowCharacter : CameraMode.Free;
                if (MoveQueue.Count > 0)
                    Begin(MoveQueue.Dequeue(), MoveStart + TimeSpan.FromSeconds(CurrentMove.fSeconds));
            }

            GameEntity follow = FollowTarget ?? Character;
            if (CameraMode == CameraMode.FollowCharacter && follow != null)
            {
                LookAt = new Vector3(follow.Position, 0);
                Position = LookAt + Offset;
            }

            CurrentFOV = MathHelper.Lerp(StartFOV, TargetFOV, Progress(now, ZoomStart, fZoomSeconds));

            View = Matrix.CreateLookAt(Position, LookAt, Up);
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(CurrentFOV),
                Engine.Get().ScreenWidth / Engine.Get().ScreenHeight, 1f, 100000f);
            // A Y-down world seen from +Z has X mirrored; mirror it back so +X is on the right of the screen.
            Projection.M11 = -Projection.M11;
            ViewFustrum = new BoundingFrustum(View * Projection);
        }
    }
}
