/*
 * Turns a subtree of controls into one Unity mesh on a GameObject of its own, which GetGameObject
 * creates lazily with a MeshFilter, a MeshRenderer and a material. Each Update positions that
 * GameObject, rebuilds the mesh when needsRebuild is set, matches the GameObject's active state to
 * branch visibility and writes the clip rect into the material. Rebuild walks the children with a
 * visitor that asks each visible drawable to append vertices, uvs, triangles and colors. The walk
 * stops at nested draw calls, which build their own meshes. Materials and atlases come from this
 * control's info or else from the draw call FindDrawCall returns, and loaded materials are shared
 * through a static cache keyed by resource path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Priralin
{
    public class UIControl_DrawCall : UIControl_Container
    {
        /// <summary>
        /// Static, so it switches rebuild logging on or off for every draw call at once.
        /// </summary>
        public static bool logRebuildEvents = false;

        /// <summary>
        /// Holds one instantiated material per resource path, shared by every draw call that loads
        /// that path.
        /// </summary>
        private static Dictionary<string, Material> _materialCache = new Dictionary<string, Material>();

        private GameObject _gameObject;

        /// <summary>
        /// Starts true so the first Update builds the mesh.
        /// </summary>
        public bool needsRebuild = true;

        public UIControl_DrawCall()
        {
        }

        /// <summary>
        /// Acts only on a change: it activates or deactivates the GameObject, creating it if
        /// needed, and runs OnBecomeVisible when turning on.
        /// </summary>
        public override bool visible
        {
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    GameObject go = GetGameObject();
                    if (go != null)
                    {
                        go.SetActive(value);
                    }

                    if (_visible)
                        OnBecomeVisible();
                }
            }
        }

        /// <summary>
        /// Stores the position in the x and y of dimensions, leaving width and height unchanged.
        /// </summary>
        public override Vector2 position
        {
            set
            {
                Rect r = dimensions;
                r.x = value.x;
                r.y = value.y;
                dimensions = r;
            }
        }

        /// <summary>
        /// Uses this control's atlasId when set, otherwise asks the draw call FindDrawCall returns,
        /// which may repeat the search upward; returns null with an error when none is found.
        /// </summary>
        public UITextureAtlas atlas
        {

            get
            {
                if (info != null && info.atlasId != null)
                {
                    return UISystem.GetTextureAtlas(info.atlasId);
                }

                UIControl_DrawCall dc = FindDrawCall();
                if (dc != null)
                {
                    return dc.atlas;
                }

                Debug.LogError("At least one parent draw call must specify a texture atlas to use.");
                return null;
            }
        }

        /// <summary>
        /// Reading this creates the GameObject if it does not exist yet.
        /// </summary>
        public Material material
        {
            get
            {
                GameObject go = GetGameObject();
                if (go != null)
                {
                    MeshRenderer mr = go.GetComponent<MeshRenderer>();
                    if (mr != null)
                    {
                        return mr.renderer.material;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Logs a separate error for a missing material, a missing texture and a texture that is
        /// not a Texture2D, and returns null in each case.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                Material m = material;
                if (m != null)
                {
                    if (m.mainTexture != null)
                    {
                        Texture2D t = m.mainTexture as Texture2D;
                        if (t != null)
                        {
                            return t;
                        }
                        else
                        {
                            Debug.LogError("Texture used in material " + m.ToString() + " is not a 2D texture?");
                        }
                    }
                    else
                    {
                        Debug.LogError("Material " + m.ToString() + " is loaded but it's texture is null. Has it been assigned?");
                    }
                }
                else
                {
                    Debug.LogError("Material for draw call id '" + id + "' is null");
                }

                return null;
            }
        }

        /// <summary>
        /// Plays every comma-separated clip name with StopSameLayer; because CreateGameObject puts
        /// clip x on layer x, the clips run together instead of stopping each other.
        /// </summary>
        public override void OnBecomeVisible()
        {
            if (_gameObject != null && _gameObject.animation != null && info.onBecomeVisibleAnim != null && info.onBecomeVisibleAnim.Length > 0)
            {
                string[] anims = info.onBecomeVisibleAnim.Split(',');
                for (int x = 0; x < anims.Length; ++x)
                {
                    _gameObject.animation.Play(anims[x], PlayMode.StopSameLayer);
                }
            }
        }

        /// <summary>
        /// Without a materialPath the material comes from the parent draw call's CreateMaterial,
        /// which may recurse further up; with one, the static cache is checked before the resource
        /// is loaded and instantiated.
        /// </summary>
        private Material CreateMaterial()
        {
            // Get a material from one of the parent control's definition
            Material mat = null;
            string materialPath = null;
            if (info != null && info.materialPath != null)
                materialPath = info.materialPath;
            else
            {
                UIControl_DrawCall dc = FindDrawCall();

                if (dc != null)
                {
                    mat = dc.CreateMaterial();
                }
            }

            if (mat == null)
            {
                if (materialPath != null)
                {
                    // material caching- see if we have it
                    if (_materialCache.ContainsKey(info.materialPath))
                    {
                        mat = _materialCache[info.materialPath];
                    }
                    else
                    {
                        UnityEngine.Object prefab = Resources.Load(info.materialPath);

                        if (prefab != null)
                        {
                            mat = UnityEngine.Object.Instantiate(prefab) as Material;
                        }

                        if (mat != null)
                        {
                            // we have to clone, otherwise the same material will be applied to every object it's assigned to
                            _materialCache.Add(info.materialPath, mat);
                        }
                        else
                        {
                            Debug.LogError("Failed loading material at " + info.materialPath);
                        }
                    }
                }
                else
                {
                    Debug.LogError("At least one draw call in the control hierarchy must have an assigned material.");
                }
            }

            // A customTexture always gets a fresh copy of the material, so the swap does not reach
            // the cached instance shared by other draw calls; a failed texture load logs and
            // leaves mainTexture null.
            if (mat != null && info.customTexture != null)
            {
                // Create a new material with the texture swapped out
                mat = new Material(mat);
                Texture2D tex = Resources.Load(info.customTexture) as Texture2D;
                if (tex == null)
                    Debug.LogError("Error loading texture " + info.customTexture);

                mat.mainTexture = tex;
            }

            return mat;
        }

        /// <summary>
        /// The origin is zeroed, and the GameObject itself is moved to the computed position in
        /// UpdateGameObjectPosition.
        /// </summary>
        public override Rect ComputeRenderRect()
        {
            Rect dim = new Rect(dimensions);
            dim.x = dim.y = 0;
            return dim;
        }

        /// <summary>
        /// Creates the GameObject on the first call and returns the same one afterward.
        /// </summary>
        public GameObject GetGameObject()
        {
            if (_gameObject == null)
            {
                CreateGameObject();
            }

            return _gameObject;
        }

        public bool hasGameObject
        {
            get
            {
                return _gameObject != null;
            }
        }

        /// <summary>
        /// Destroys the renderer's material first and then the GameObject.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();

            if (_gameObject != null && this._gameObject.renderer != null && this._gameObject.renderer.material != null)
            {
                UnityEngine.Object.Destroy(this._gameObject.renderer.material);
            }
            UnityEngine.Object.Destroy(_gameObject);
        }

        /// <summary>
        /// The GameObject is named after the id, or after the type name when id is null, and
        /// parented under FindBestParentGameObject's result; local scale and rotation are reset,
        /// and z comes from CalcZOffset.
        /// </summary>
        public void CreateGameObject()
        {
            _gameObject = new GameObject();
            _gameObject.name = (id != null ? id : this.GetType().ToString());
            _gameObject.AddComponent<MeshFilter>();
            MeshRenderer r = _gameObject.AddComponent<MeshRenderer>();
            r.renderer.material = CreateMaterial();

            GameObject parent = FindBestParentGameObject();
            if (parent != null)
            {
                _gameObject.transform.parent = parent.transform;
            }
            else
            {
                Debug.LogError("Unable to find best parent for DrawCall");
            }

            _gameObject.transform.localScale = Vector3.one;
            _gameObject.transform.localPosition = new Vector3(0, 0, CalcZOffset());
            _gameObject.transform.localRotation = Quaternion.identity;

            // Each comma-separated name is loaded as a resource; an Animation component is added
            // for the first clip that loads, and each clip is registered under its name on the
            // layer matching its place in the list, then OnBecomeVisible plays them right away.
            if (info.onBecomeVisibleAnim != null && info.onBecomeVisibleAnim.Length > 0)
            {
                string[] anims = info.onBecomeVisibleAnim.Split(',');
                for (int x = 0; x < anims.Length; ++x)
                {
                    UnityEngine.Object prefab = Resources.Load(anims[x]);
                    if (prefab != null)
                    {
                        AnimationClip cl = UnityEngine.Object.Instantiate(prefab) as AnimationClip;
                        if (cl != null)
                        {
                            if (_gameObject.animation == null )
                                _gameObject.AddComponent<Animation>();
                            
                            _gameObject.animation.AddClip(cl, anims[x]);
                            _gameObject.animation[anims[x]].layer = x;
                        }
                    }
                    else
                    {
                        Debug.Log("Unable to load resource " + info.onBecomeVisibleAnim + " (onBecomeVisibleAnim)");
                    }

                }
                this.OnBecomeVisible();

            }
        }

        /// <summary>
        /// x and y come from ComputeGameObjectPosition, and z is recomputed on each call from
        /// CalcZOffset.
        /// </summary>
        private void UpdateGameObjectPosition()
        {
            GameObject goPos = GetGameObject();
            if (goPos != null)
            {
                Vector2 pos = ComputeGameObjectPosition();
                goPos.transform.localPosition = new Vector3(pos.x, pos.y, CalcZOffset());
            }
        }

        /// <summary>
        /// Positioning goes through GetGameObject first, so the GameObject exists before Rebuild
        /// uses _gameObject directly.
        /// </summary>
        public override void Update()
        {
            base.Update();

            UpdateGameObjectPosition();

            if (needsRebuild)
                Rebuild();

            // Runs every frame so the GameObject follows visibility changes made anywhere up the
            // branch, not only through this control's visible setter.
            bool v = BranchVisible();
            if (!v && _gameObject != null && _gameObject.activeSelf)
            {
                _gameObject.SetActive(false);
            }
            else if (v && _gameObject != null && !_gameObject.activeSelf)
            {
                _gameObject.SetActive(true);
            }

            UpdateMaterial();
        }

        /// <summary>
        /// Does nothing unless enableClipping is set.
        /// </summary>
        private void UpdateMaterial()
        {
            // Set up clipping if we're supposed to clip children
            Rect clip = new Rect(0, 0, 0, 0);
            if (info.enableClipping && ComputeClippingRect(out clip))
            {
                Material m = this.material;
                if (m != null)
                {
                    if (clip.height * clip.width > 0f)
                    {
                        // The clip corners are mapped to the range -1 to 1: with Screen.width 800,
                        // a clip from x 200 to 600 gives x1 -0.5 and x2 0.5; the min corner goes
                        // into mainTextureScale and the max corner into mainTextureOffset.
                        float x1 = 2f * ((clip.x) / Screen.width) - 1f;
                        float y1 = 2f * ((clip.y) / Screen.height) - 1f;
                        float x2 = 2f * ((clip.x + clip.width) / Screen.width) - 1f;
                        float y2 = 2f * ((clip.y + clip.height) / Screen.height) - 1f;

                        m.mainTextureScale = new Vector2(x1, y1);
                        m.mainTextureOffset = new Vector2(x2, y2);
                    }
                    else
                    {
                        // A zero-area clip rect sends a very large min corner (scale) and a zero
                        // max corner (offset), so no point lies inside it.
                        m.mainTextureOffset = new Vector2(0f, 0f);
                        m.mainTextureScale = new Vector2(1.7014117e+38f, 1.7014117e+38f);
                    }
                }
            }
        }

        /// <summary>
        /// The draw call's screen rect; always true, so a rect with no area clips all it draws.
        /// </summary>
        private bool ComputeClippingRect(out Rect clip)
        {
            clip = ComputeScreenRect();
            return true;
        }

        /// <summary>
        /// Fresh lists are built on every rebuild, and Clear comes before the new arrays so old
        /// triangles never index past the new vertex count while the arrays are swapped.
        /// </summary>
        private void Rebuild()
        {
            if (logRebuildEvents)
                Debug.Log("Building UI mesh");

            // Create a list of all the verts, uvs, and triangles for added children controls
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> triangles = new List<int>();
            List<Color> colors = new List<Color>();

            DrawCallVisitor v = new DrawCallVisitor(texture, vertices, uvs, triangles, colors);
            // Only the children are visited, not this control, whose own visit would be skipped as
            // a draw call.
            for(int c = 0; c < this.children.Count; ++c)
            {
                UIControl i = this.children[c];
                if(i != null)
                    i.Accept(v);
            }

            // Initialize mesh
            Mesh m = _gameObject.GetComponent<MeshFilter>().mesh;
            m.Clear();
            m.vertices = vertices.ToArray();
            m.uv = uvs.ToArray();
            m.triangles = triangles.ToArray();
            m.colors = colors.ToArray();
            m.RecalculateBounds();

            needsRebuild = false;
        }

        /// <summary>
        /// Holds the caller's lists, so every drawable appends to the same arrays, and the indices
        /// each Draw adds must account for vertices already in them.
        /// </summary>
        class DrawCallVisitor : UIControlVisitor
        {
            private Texture2D texture;
            private List<Vector3> vertices;
            private List<Vector2> uvs;
            private List<int> triangles;
            private List<Color> colors;

            public DrawCallVisitor(Texture2D texture, List<Vector3> vertices, List<Vector2> uvs, List<int> triangles, List<Color> colors)
            {
                // A null texture only logs, and drawables still receive it.
                if (texture == null)
                {
                    Debug.LogError("texture is null!");
                }
                this.texture = texture;
                this.vertices = vertices;
                this.uvs = uvs;
                this.triangles = triangles;
                this.colors = colors;
            }

            public VisitResult Visit(UIControl control, int depth)
            {
                // Hidden controls and nested draw calls are skipped together with their whole
                // subtree.
                if(! control.visible || control is UIControl_DrawCall)
                {
                    return VisitResult.SkipBranch;
                }
                else if (control is UIControl_Drawable)
                {
                    UIControl_Drawable d = control as UIControl_Drawable;
                    if (d.visible)
                        d.Draw(texture, vertices, uvs, triangles, colors);
                }

                return VisitResult.Continue;
            }
        }
    }
}
