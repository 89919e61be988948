// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: a model without meshes; Tag carries bounds and clips.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Model
    {
        internal Model(object tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// Always empty here, where a model from XNA's content pipeline lists one ModelMesh per
        /// mesh.
        /// </summary>
        public ModelMeshCollection Meshes { get; } = new ModelMeshCollection();
        public object Tag { get; }
    }

    public class ModelMesh
    {
        internal ModelMesh()
        {
        }

        public ModelMeshPartCollection MeshParts { get; } = new ModelMeshPartCollection();
        public ModelEffectCollection Effects { get; } = new ModelEffectCollection();
    }

    public class ModelMeshPart
    {
        internal ModelMeshPart()
        {
        }

        public Effect Effect { get; set; }
    }

    public class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection() : base(new List<ModelMesh>())
        {
        }
    }

    public class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection() : base(new List<ModelMeshPart>())
        {
        }
    }

    public class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection() : base(new List<Effect>())
        {
        }
    }
}
