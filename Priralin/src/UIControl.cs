/*
 * Represents one node of a UI tree: it holds layout info, a parent container and a list of
 * behaviour handlers. Redimension and Reposition read size and offset strings from the info and
 * resolve them against the screen or the parent's rectangle. Realign runs these steps in order and
 * then calls Pack. Update runs each handler once per frame and removes the ones that finish.
 * Changes to visibility or position flag the nearest ancestor draw call for a rebuild.
 */
using UnityEngine;

using System.Collections.Generic;


namespace Priralin
{
    public class UIControl
    {
        public string id;
        public UIControlInfo info;
        /// <summary>
        /// True once MakeInfoUnique has wrapped the shared info; Init resets it to false.
        /// </summary>
        private bool infoUnique;
        public UIControl_Container parent;
		
		// handlers
		protected List<UIControlHandler> handlers;
		/// <summary>
		/// Handlers waiting to be removed. They are collected here so the handlers list is never
		/// changed while Update or RemoveHandlersOfType is iterating over it.
		/// </summary>
		protected List<UIControlHandler> handlerRemoveList;
		
		// visibility
        protected bool _visible = true;
        public virtual bool visible
        {
            get
            {
                return this._visible;
            }

            set
            {
                // Acts only on a real change, so setting the same value does not force a draw call
                // rebuild. OnBecomeVisible fires only on a change to true.
                if(this._visible != value)
                {
                    this._visible = value;
                    this.DrawCallChanged();
					
					if(this._visible == true)
					{
						this.OnBecomeVisible();
					}
                }
            }
        }
		
		// dimensions
		protected Rect _dimensions = new Rect(0,0,0,0);
		public virtual Rect dimensions
		{
			get
			{
				return this._dimensions;
			}
			set
			{
				this._dimensions = value;
			}
		}
		
		public float width {
			get
			{
				return dimensions.width;
			}
			set
			{
				// Rect is a struct, so the code copies it, edits the copy and assigns it back
				// through the property so that overrides of dimensions still run.
				Rect r = dimensions;
				r.width = value;
				dimensions = r;
			}
		}
		public float height {
			get
			{
				return dimensions.height;
			}
			set
			{
				Rect r = dimensions;
				r.height = value;
				dimensions = r;
			}
		}
		
		// position
		public virtual Vector2 position
		{
			get
			{
				return new Vector2(dimensions.x, dimensions.y);
			}
			set
			{
				Rect r = dimensions;
				r.x = value.x; r.y = value.y; dimensions = r;
				
                // Unlike the dimensions setter, moving a control marks its draw call as needing a
                // rebuild.
                this.DrawCallChanged();
			}
		}
		
        public void MakeInfoUnique()
        {
            // Builds a new info object whose baseInfo is the previous one. Repeat calls do nothing
            // until Init sets infoUnique back to false.
            if(infoUnique == false)
            {
                UIControlInfo t = new UIControlInfo();
                t.baseInfo = info;
                info = t;
                infoUnique = true;
            }
        }
		
        public bool BranchVisible()
        {
            // Walks from this control up through every parent. Any hidden ancestor makes the whole
            // branch invisible.
            for(UIControl c = this; c != null; c = c.parent)
            {
                if(c.visible == false)
                    return false;
            }
            return true;
        }
		
        public void DrawCallChanged()
        {
            // FindDrawCall starts at the parent, so a draw call never flags itself. With no draw
            // call ancestor, nothing happens.
            UIControl_DrawCall dc = this.FindDrawCall();
            if(dc != null)
            {
                dc.needsRebuild = true;
            }
        }
		
        public virtual void Update()
        {
			if(handlers != null)
			{
				// A handler whose Update returns false is queued rather than removed at once.
				// Handlers queued earlier, including by RemoveHandlersOfType, are skipped.
				for(int t = 0; t < handlers.Count; ++t)
				{
					UIControlHandler h = handlers[t];
					if(handlerRemoveList != null && handlerRemoveList.Contains(h))
						continue;
					if(h.Update() == false)
					{
						AddToHandlerRemoveList(h);
					}
				}
			}
			if(handlerRemoveList != null)
			{
				// The queue is applied only after the loop, so removals take effect at the end of
				// this frame.
				ProcessHandlerRemoveList();
			}
        }
		
		void AddToHandlerRemoveList(UIControlHandler h)
		{
			if(handlerRemoveList == null)
				handlerRemoveList = new List<UIControlHandler>();
			handlerRemoveList.Add(h);
		}
		
		void ProcessHandlerRemoveList()
		{
			if(handlerRemoveList != null)
			{
				if(handlers != null)
				{
					foreach(UIControlHandler h in handlerRemoveList)
					{
						handlers.Remove(h);
					}
				}
				// Dropping the queue, rather than clearing it, lets later checks treat null as
				// "nothing pending".
				handlerRemoveList = null;
			}
		}
		
        public UIControlHandler AddHandler(UIControlHandler h)
		{
			if(handlers == null)
				handlers = new List<UIControlHandler>();
			// Sets the back reference before the handler is stored.
			h.owner = this;
			handlers.Add(h);
			return h;
		}
		public T AddHandler<T>() where T : UIControlHandler
		{
			System.Type x = typeof(T);
			if(x != null)
			{
				// Needs a public parameterless constructor; otherwise CreateHandler logs an error
				// and this returns null.
				object o = CreateHandler(x);
				if(o != null)
				{
					T oo = o as T;
					if(oo != null)
					{
						return AddHandler(oo) as T;
					}
				}
			}
			return null;
		}
		
		public void RemoveAllHandlers()
		{
			if(handlers != null)
			{
				// Drops the whole list at once; unlike the other removals, this is not deferred.
				handlers = null;
			}
		}
		public void RemoveHandlersOfType<T>() where T : UIControlHandler
		{
			if(handlers != null)
			{
				// Only queues the matches, so they keep running until the end of the next Update.
				foreach(UIControlHandler h in handlers)
				{
					if(h is T)
					{
						AddToHandlerRemoveList(h);
					}
				}
			}
		}
			
		public T GetHandlerOfType<T>() where T : UIControlHandler
		{
			if(handlers != null)
			{
				foreach(UIControlHandler h in handlers)
				{
					// Handlers already queued for removal are treated as gone.
					if(handlerRemoveList != null && handlerRemoveList.Contains(h))
						continue;
					T h2 = h as T;
					if(h2 != null)
					{
						return h2;
					}
				}
			}
			return null;
		}
		
        public virtual void OnBecomeVisible()
        {
        }
		
		public Rect ComputeScreenRect()
		{
			if(parent == null)
				return dimensions;
			else
			{
				Rect pr = parent.ComputeScreenRect();
				return new Rect(
					pr.x + dimensions.x, pr.y + dimensions.y,
					dimensions.width, dimensions.height);
			}
		}
		
		public virtual Rect ComputeRenderRect()
		{
			if(parent == null)
				return dimensions;
			else
			{
				Rect pr = parent.ComputeRenderRect();
				return new Rect(
					pr.x + dimensions.x, pr.y + dimensions.y,
					dimensions.width, dimensions.height);
			}
		}
		
		/// <summary>
		/// Turns a size string into pixels and returns false when nothing could be read. "N%s"
		/// takes a percentage of the screen. With an "l" anywhere it uses the larger side, with
		/// "%ss" the smaller side, and otherwise the width or height chosen by "w", "h" or
		/// defaultsToWidth. "N%" is a percentage of the parent rectangle. A bare number is used as
		/// pixels. Example: on a 1920x1080 screen, "10%sl" gives 10 * 19.2 = 192.
		/// </summary>
		static protected bool ReadEncodedDimension(string encodedDimension, Rect parentDimension, bool defaultsToWidth, ref float outSize)
		{
			if(encodedDimension == null || encodedDimension.Length == 0)
				return false;
			
			if(encodedDimension.Contains("%s"))
			{
				string cs = encodedDimension.Substring(0, encodedDimension.IndexOf("%s"));
				if(float.TryParse(cs, out outSize))
				{
					if(encodedDimension.Contains("l"))
					{
						// Checked before "%ss", so a string with an "l" always uses the larger
						// side.
						int largerSide = (Screen.width > Screen.height)?(Screen.width):(Screen.height);
						outSize = outSize * (largerSide / 100.0f);
						return true;
					}
					else if(encodedDimension.Contains("%ss"))
					{
						int smallerSide = (Screen.width < Screen.height)?(Screen.width):(Screen.height);
						outSize = outSize * (smallerSide / 100.0f);
						return true;
					}
					else if((encodedDimension.Contains("w") || defaultsToWidth) && !encodedDimension.Contains("h"))
					{
						outSize = outSize * (Screen.width / 100.0f);
						return true;
					}
					else if(encodedDimension.Contains("h") || !defaultsToWidth)
					{
						outSize = outSize * (Screen.height / 100.0f);
						return true;
					}
				}
			}
			else if(encodedDimension.Contains("%"))
			{
				// -1 is the "no parent" marker set by SetDimensionsFromInfo. In that case, parent
				// percentages cannot be resolved.
				if(parentDimension.width == -1.0f || parentDimension.height == -1.0f)
					return false;
				string cs = encodedDimension.Substring(0, encodedDimension.IndexOf("%"));
				if(float.TryParse(cs, out outSize))
				{
					if((encodedDimension.Contains("w") || defaultsToWidth) && !encodedDimension.Contains("h"))
					{
						outSize = outSize * (parentDimension.width / 100.0f);
						return true;
					}
					else if(encodedDimension.Contains("h") || !defaultsToWidth)
					{
						outSize = outSize * (parentDimension.height / 100.0f);
						return true;
					}
				}
			}
			else if(float.TryParse(encodedDimension, out outSize))
			{
				return true;
			}
			
			return false;
		}
		
		protected void SetDimensionsFromInfo(UIControlInfo info, bool defaultToMax = true)
		{
			bool anyChanges = false;
			Rect r = this.dimensions;
			
			float sizeW = 0.0f;
			float sizeH = 0.0f;
			
			
			// Without a parent, the -1 sized rect makes every plain "%" value fail, so those sizes
			// leave the current dimensions unchanged.
			Rect pr = (parent != null)?(parent.dimensions):(new Rect(0,0,-1,-1));
			
			string width = info.width;
			string height = info.height;
			
			// An empty size falls back to "100%", so the control fills its parent.
			if(defaultToMax && (width == null || width == string.Empty)) width = "100%";
			if(defaultToMax && (height == null || height == string.Empty)) height = "100%";
			
			if(ReadEncodedDimension(width, pr, true, ref sizeW))
			{
				r.width = sizeW;
				anyChanges = true;
			}
			if(ReadEncodedDimension(height, pr, false, ref sizeH))
			{
				r.height = sizeH;
				anyChanges = true;
			}
			
			// Each deduction is subtracted after the main size is read. For example, "100%" of a
			// 300 high parent minus "20" gives 280.
			if(info.heightDeduction != null)
			{
				if(ReadEncodedDimension(info.heightDeduction, pr, false, ref sizeH))
				{
					r.height = r.height - sizeH;
					anyChanges = true;
				}
			}
			
			if(info.widthDeduction != null)
			{
				if(ReadEncodedDimension(info.widthDeduction, pr, true, ref sizeW))
				{
					r.width = r.width - sizeW;
					anyChanges = true;
				}
			}
			
			if(anyChanges == true)
			{
				this.dimensions = r;
			}
			
			// Min and max limits apply even when no size string was read.
			this.dimensions = ConstrainToMinMaxDimensions(this.dimensions, pr);
		}
		
		/// <summary>
		/// Applies limits in this order: min height, min width, max height, max width. A later
		/// limit can undo an earlier one. With preserveAspect, the other side is scaled by the same
		/// ratio. For example, a 100x50 rect with minHeight 100 has a ratio of 2 and becomes
		/// 200x100.
		/// </summary>
		Rect ConstrainToMinMaxDimensions(Rect r, Rect parentDimensions)
		{
			float size = 0.0f;
			if(info.minHeight != null && ReadEncodedDimension(info.minHeight, parentDimensions, false, ref size))
			{
				if(info.preserveAspect)
				{
					float os = r.height;
					r.height = Mathf.Max(size, r.height);
					if(r.height > os)
					{
						float ratio = (r.height / os);
						r.width *= ratio;
					}
				}
				else
				{
					r.height = Mathf.Max(size, r.height);
				}
			}
			if(info.minWidth != null && ReadEncodedDimension(info.minWidth, parentDimensions, true, ref size))
			{
				if(info.preserveAspect)
				{
					float os = r.width;
					r.width = Mathf.Max(size, r.width);
					if(r.width > os)
					{
						float ratio = (r.width / os);
						r.height *= ratio;
					}
				}
				else
				{
					r.width = Mathf.Max(size, r.width);
				}
			}
			
			if(info.maxHeight != null && ReadEncodedDimension(info.maxHeight, parentDimensions, false, ref size))
			{
				if(info.preserveAspect)
				{
					float os = r.height;
					r.height = Mathf.Min(size, r.height);
					if(r.height < os)
					{
						float ratio = (r.height / os);
						r.width *= ratio;
					}
				}
				else
				{
					r.height = Mathf.Min(size, r.height);
				}
			}
			if(info.maxWidth != null && ReadEncodedDimension(info.maxWidth, parentDimensions, true, ref size))
			{
				if(info.preserveAspect)
				{
					float os = r.width;
					r.width = Mathf.Min(size, r.width);
					if(r.width < os)
					{
						float ratio = (r.width / os);
						r.height *= ratio;
					}
				}
				else
				{
					r.width = Mathf.Min(size, r.width);
				}
			}
			
			return r;
		}
		
		/// <summary>
		/// Returns the top-left corner that puts this control at the alignment point inside its
		/// parent. For example, with a parent width of 200, a child width of 50 and "center", x is
		/// 75. Left and top alignments keep 0, and without a parent the result is (0,0).
		/// </summary>
		Vector2 CalcAlignedPosition()
		{
			Vector2 v = Vector2.zero;
			
			if(parent != null)
			{
				UIAlignment align = GetAlignment();
				
				if(align == UIAlignment.top || align == UIAlignment.center || align == UIAlignment.bottom)
				{
					v.x = (parent.width - this.width) / 2.0f;
				}
				else if(align == UIAlignment.centerRight || align == UIAlignment.topRight || align == UIAlignment.bottomRight)
				{
					v.x = (parent.width - this.width);
				}
				
				if(align == UIAlignment.center || align == UIAlignment.centerLeft || align == UIAlignment.centerRight)
				{
					v.y = (parent.height - this.height) / 2.0f;
				}
				else if(align == UIAlignment.bottom || align == UIAlignment.bottomLeft || align == UIAlignment.bottomRight)
				{
					v.y = (parent.height - this.height);
				}
			}
			
			return v;
		}
		
		/// <summary>
		/// Reads "x,y". The x value defaults to width and the y value to height. Without a comma
		/// the result is (0,0). Without a parent, percentages resolve against a zero rect and give
		/// 0.
		/// </summary>
		Vector2 CalcPositionFromEncodedString(string s)
		{
			float x = 0.0f;
			float y = 0.0f;
			
			if(s.Contains(","))
			{
				Rect pr;
				if(parent != null)
					pr = parent.dimensions;
				else
					pr = new Rect(0,0,0,0);
				
				ReadEncodedDimension(s.Substring(0, s.IndexOf(",")), pr, true, ref x);
				ReadEncodedDimension(s.Substring(s.IndexOf(",") + 1), pr, false, ref y);
			}
			
			return new Vector2(x,y);
		}
		
		public void SetPositionFromInfo(UIControlInfo info)
		{
			string offset = info.offset;
			
			// A missing offset is treated as no offset.
			if(offset == null || offset == string.Empty) { offset = "0,0"; }
			
			// GetAlignment returns topLeft when no align string is set, so this branch usually
			// runs. "none" places the control at the raw offset alone.
			if(GetAlignment() != UIAlignment.none)
			{
				Vector2 v = Vector2.zero;
				v = CalcAlignedPosition();
				v += CalcPositionFromEncodedString(offset);
				this.position = v;
			}
			else
			{
				this.position = CalcPositionFromEncodedString(offset);
			}
		}
		
        protected UIControl_DrawCall FindDrawCall()
        {
            return this.FindParent<UIControl_DrawCall>(null);
        }
		
        public T FindParent<T>(string id = null) where T : UIControl
        {
            // Starts at the parent, not at this control. A null id matches the first ancestor of
            // type T.
            for(UIControl i = this.parent; i != null; i = i.parent)
            {
                if(i is T)
                {
                    if(id == null || id == i.id)
                        return i as T;
                }
            }
            return null;
        }
		
		public virtual void DoPreserveAspect()
		{
		}
		
		/// <summary>
		/// Resolves the size from info, then lets a subclass adjust for aspect. Controls without
		/// info keep their size.
		/// </summary>
		public virtual void Redimension()
        {
            if(this.info != null)
            {
                this.SetDimensionsFromInfo(this.info);
				if(info.preserveAspect) DoPreserveAspect();
            }
        }
		
        public virtual void Reposition()
        {
            if(this.info != null)
            {
                this.SetPositionFromInfo(this.info);
            }
            else
            {
                Debug.Log("Control " + this.id + " has null info");
            }
        }
		
		public virtual void Pack()
		{
		}
		
		/// <summary>
		/// The size must be known before positioning, because alignment uses width and height. Pack
		/// runs last on the final layout.
		/// </summary>
		public void Realign()
		{
			Redimension();
			Reposition();
			Pack();
		}
		
		UIAlignment GetAlignment()
		{
			if(info.align == null) return UIAlignment.topLeft;
			return UIAlignment.FromString(info.align);
		}
	
		/// <summary>
		/// Resets the control to the given info and rebuilds its handlers from a comma-separated
		/// list of type names. Names that cannot be resolved or created are logged and skipped.
		/// </summary>
		public virtual void Init(UIControlInfo info)
		{
			this.info = info;
			this.infoUnique = false;
			this.id = info.id;
			RemoveAllHandlers();
			string s = info.allHandlers;
			if(s != null && s.Length > 0)
			{
				string[] handlerTypeNames = s.Split(new char[]{','});
				foreach(string splitTypeName in handlerTypeNames)
				{
					string handlerTypeName = splitTypeName.Trim();
					UIControlHandler handler = CreateHandler(handlerTypeName);
					if(handler != null)
					{
						AddHandler(handler);
					}
				}
			}
		}
		
		UIControlHandler CreateHandler(string typeName)
		{
			// When the bare name fails, the code retries with each loaded assembly's name
			// appended, in the form "Type,Assembly". The first match wins.
			System.Type handlerType = System.Type.GetType(typeName);
			if(handlerType == null)
			{
				System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
				for(int t = 0; assemblies != null && t < assemblies.Length; ++t)
				{
					string s = (typeName + "," + assemblies[t].GetName());
					handlerType = System.Type.GetType(s);
					if(handlerType != null)
						break;
				}
				if(handlerType == null)
				{
					Debug.LogError("Could not find type " + typeName);
					return null;
				}
			}
			return CreateHandler(handlerType);
		}
		
		UIControlHandler CreateHandler(System.Type type)
		{
			// Only a public constructor with no parameters is looked up.
			System.Reflection.ConstructorInfo defCons = type.GetConstructor(System.Type.EmptyTypes);
			if(defCons == null)
			{
				Debug.LogError("Type " + type.Name + " doesn't have a default contructor");
				return null;
			}
			object inst = defCons.Invoke(null);
			if(inst == null)
			{
				Debug.LogError("Failed to create instance of " + type.Name + ". Does it have a default constructor?");
				return null;
			}
			if(!(inst is UIControlHandler))
			{
				Debug.LogError(type.Name + " does not inherit from UIControlHandler!");
				return null;
			}
			return inst as UIControlHandler;
		}
		
		public virtual void OnAdd()
		{
		}
		
		public virtual void OnRemove()
		{
		}
		
		/// <summary>
		/// Static, so the indent depth is shared by every control. ToString prefixes this many
		/// tabs.
		/// </summary>
		static protected int __toStringTabs = 0;
		public override string ToString()
        {
			string typeName = this.GetType().ToString();
			// Strips the namespace and class prefix. For example, "Priralin.UIControl_Button"
			// prints as "Button".
			string prefix = "Priralin.UIControl_";
			if(typeName.Contains(prefix))
				typeName = typeName.Substring(prefix.Length);
            string s = null;
            if(this.id != null)
                s = string.Format("{0} ({1})\n", (this.id != null)?(this.id):("none"), typeName);
            else
				s = typeName + "\n";
            for(int t = 0; t < __toStringTabs; ++t)
            {
                s = "\t" + s;
            }
            return s;
        }
		
		public VisitResult Accept(UIControlVisitor visitor)
		{
			// Visiting starts at depth 0.
			return Accept(visitor, 0);
		}
		
		public virtual VisitResult Accept(UIControlVisitor visitor, int depth)
		{
			return visitor.Visit(this, depth);
		}
		
        protected GameObject FindBestParentGameObject()
        {
            // Prefers the enclosing draw call's GameObject and then the global UI root. It returns
            // null and logs an error if neither exists.
            UIControl_DrawCall dcc = this.FindDrawCall();
            if(dcc != null)
            {
                return dcc.GetGameObject();
            }
            else if(UISystemRoot.root != null)
            {
                return UISystemRoot.root;
            }
            else
            {
                Debug.LogError("Could not find UISystemRoot.root. UI system will not render correctly.");
                return null;
            }
        }
		
        protected Vector2 ComputeGameObjectPosition()
        {
            // Adds up positions up to but excluding the nearest draw call, which gives a position
            // relative to that draw call's GameObject.
            Vector2 p = this.position;
            
            for(UIControl r = this.parent; r != null && !(r is UIControl_DrawCall); r = r.parent)
            {
                p += r.position;
            }
            
            return p;
        }
		
		public void RemoveFromTree()
		{
			if(this.parent != null)
			{
				this.parent.Remove(this);
			}
		}
		
		protected float CalcZOffset()
		{
			// Each level that inherits adds its parent's offset. For example, an own offset of 1
			// under a parent with 2 that does not inherit gives 3.
			if(parent != null && info.inheritZOffset)
			{
				return info.zOffset + parent.CalcZOffset();
			}
			return info.zOffset;
		}
    }
}
