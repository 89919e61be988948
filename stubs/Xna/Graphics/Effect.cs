// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: shader effects; parameters are accepted and ignored.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : IDisposable
    {
        protected internal Effect()
        {
        }

        public EffectParameterCollection Parameters { get; } = new EffectParameterCollection();

        public Effect Clone(GraphicsDevice device)
        {
            return new Effect();
        }

        public void Dispose()
        {
        }
    }

    public class EffectParameterCollection
    {
        internal EffectParameterCollection()
        {
        }

        /// <summary>
        /// Any name gives a new parameter whose SetValue stores nothing; XNA returns null for a
        /// name the effect lacks.
        /// </summary>
        public EffectParameter this[string name] => new EffectParameter();
    }

    public class EffectParameter
    {
        internal EffectParameter()
        {
        }

        public void SetValue(Texture value)
        {
        }

        public void SetValue(Matrix value)
        {
        }

        public void SetValue(Vector3 value)
        {
        }

        public void SetValue(float value)
        {
        }
    }

    public class BasicEffect : Effect
    {
        public bool LightingEnabled { set { } }
        public bool FogEnabled { set { } }
        public Vector3 DiffuseColor { set { } }
        public BasicDirectionalLight DirectionalLight0 { get; } = new BasicDirectionalLight();
        public BasicDirectionalLight DirectionalLight1 { get; } = new BasicDirectionalLight();
    }

    public class BasicDirectionalLight
    {
        public Vector3 Direction { set { } }
        public Vector3 DiffuseColor { set { } }
    }
}
