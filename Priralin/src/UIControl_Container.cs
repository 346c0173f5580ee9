/*
 * Holds an ordered list of child controls and passes the control lifecycle on to them. Init builds
 * children from the info's combined child list. Update first adds any queued controls and then
 * updates the children. The layout passes run Redimension parent-first, but Reposition and Pack
 * children-first. Adding a child sets its parent and calls its OnAdd, and removal reverses both.
 * Searches, visitor traversal, handler removal and ToString all walk the tree depth-first through
 * nested containers, and hit testing checks a mouse position flipped to a top-left origin against
 * the screen rect or a custom delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Priralin
{
    public class UIControl_Container : UIControl
    {
        /// <summary>
        /// Controls queued by AddToAddList; null when nothing is pending, and added to children at
        /// the start of the next Update.
        /// </summary>
        protected List<UIControl> addList;
        public delegate bool CollideFunc(UIControl control, Vector2 pos);
        /// <summary>
        /// When set, Collide uses this instead of DefaultCollideFunc.
        /// </summary>
        public CollideFunc customCollideFunc;

        protected List<UIControl> children = new List<UIControl>();

        public UIControl_Container()
        {
        }

        /// <summary>
        /// Places a child by one of three rules: an order from 1 to Count-1 inserts at that index;
        /// otherwise, with sortChildren off, the child is appended; with it on, it goes before the
        /// first child whose sortOrder is greater. A control that already has a parent is refused
        /// with an error and null.
        /// </summary>
        public T Add<T>(T c, bool realign = true, int order = -1) where T : UIControl
        {
            if (c != null)
            {
                if (c.parent != null)
                {
                    Debug.LogError("Control already has a parent!");
                    return null;
                }

                if (c.parent != null)
                {
                    c.parent.Remove(c);
                    c.parent = null;
                }
                // An order of 0, -1 or any value at or past Count falls through to the append or
                // sorted path.
                if (order > 0 && order < children.Count)
                    children.Insert(order, c);
                else
                {
                    if (!info.sortChildren)
                        children.Add(c);
                    else
                    {
                        float sortOrder = c.info.sortOrder;

                        bool inserted = false;
                        for (int x = 0; x < children.Count; ++x)
                        {

                            // Example: with sort orders 1, 2, 5, a new child with 3 lands at index
                            // 2, while a new 2 lands after the existing 2, because only a strictly
                            // greater value stops the scan and equal orders keep insertion order.
                            if (children[x] != null && children[x].info != null && children[x].info.sortOrder > sortOrder)
                            {
                                children.Insert(x, c);
                                inserted = true;
                                break;
                            }
                        }

                        // No child has a greater sortOrder, which includes an empty list, so the
                        // child goes last.
                        if (!inserted)
                            children.Add(c);
                    }
                }

                // The parent link is set before OnAdd and Realign so the child can reach this
                // container during them.
                c.parent = this;
                c.OnAdd();

                if (realign)
                    c.Realign();

                return c;
            }
            else
            {
                Debug.LogError("Attempted to add a null control!");
                return null;
            }
        }

        /// <summary>
        /// Null is ignored, and the list is created on the first queued child.
        /// </summary>
        public void AddToAddList(UIControl child)
        {
            if (child != null)
            {
                if (this.addList == null)
                    this.addList = new List<UIControl>();
                this.addList.Add(child);
            }
        }

        /// <summary>
        /// Returns null when UISystem cannot create the control or when Add refuses it.
        /// </summary>
        public T CreateAndAddControl<T>(string id, bool realign = true) where T : UIControl
        {
            T c = UISystem.CreateControl<T>(id);

            if (c != null)
            {
                return Add(c, realign);
            }
            return null;
        }

        public UIControl CreateAndAddControl(string id, bool realign = true)
        {
            return CreateAndAddControl<UIControl>(id, realign);
        }

        /// <summary>
        /// Calls the child's OnRemove while its parent is still set, then detaches it; a control
        /// that is not a direct child only logs an error, and null is ignored.
        /// </summary>
        public void Remove(UIControl c)
        {
            if (c != null)
            {
                if (children.Contains(c))
                {
                    c.OnRemove();
                    c.parent = null;
                    children.Remove(c);
                }
                else
                {
                    Debug.LogError("The specified control does not belong to this container.");
                }
            }
        }

        /// <summary>
        /// Always removes index 0 because each Remove shrinks the list; a foreach would throw as
        /// the list changes under it.
        /// </summary>
        public void RemoveAll()
        {
            while (children.Count > 0)
            {
                Remove(children[0]);
            }
        }

        public bool Contains(UIControl c)
        {
            return children.Contains(c);
        }

        /// <summary>
        /// Passes OnAdd down the whole subtree, so children added before this container had a
        /// parent are notified as well.
        /// </summary>
        public override void OnAdd()
        {
            base.OnAdd();

            for(int x = 0; x < children.Count; ++x)
            {
                UIControl c = children[x];
                c.OnAdd();
            }
        }

        public override void OnRemove()
        {
            base.OnRemove();

            for (int x = 0; x < children.Count; ++x)
            {
                UIControl c = children[x];
                c.OnRemove();
            }
        }

        /// <summary>
        /// Queued adds run first with realign on, so this frame's update already includes them, and
        /// then the queue is dropped.
        /// </summary>
        public override void Update()
        {
            if (this.addList != null)
            {
                for (int x = 0; x < addList.Count; ++x)
                {
                    UIControl c = addList[x];
                    Add(c);
                }
                this.addList = null;
            }

            base.Update();

            // With updateChildren off, this container does not update its children.
            if (info.updateChildren)
            {
                for (int c = 0; c < children.Count; ++c)
                {
                    UIControl control = children[c];
                    if (control != null)
                        control.Update();
                }
            }
        }

        /// <summary>
        /// Children are created from the info's combined child list and added without realign.
        /// </summary>
        public override void Init(UIControlInfo info)
        {
            base.Init(info);
            
            // Create any sub controls
            for(int x = info.combinedChildrenCount, i = 0; i < x; ++i)
            {
                UIControlInfo child = info.GetCombinedChild(i);
                UIControl c = UISystem.CreateControl<UIControl>(child);
                Add(c, false);
            }
            
            // If the container has any texts, use them to initialize any labels found within
            if(info.text != null && info.text.Length != 0)
            {
                // Runs after all children exist, so a non-empty info text reaches every label
                // anywhere below this container.
                List<UIControl_Label> labels = FindControls<UIControl_Label>();
                foreach(UIControl_Label l in labels)
                {
                    l.text = info.text;
                }
            }
        }

        /// <summary>
        /// Base first, so this container is sized before its children, which read their parent's
        /// dimensions for encoded sizes as the grid and label code do.
        /// </summary>
        public override void Redimension()
        {
            base.Redimension();

            // Get all children to redimension
            foreach (UIControl c in children)
            {
                c.Redimension();
            }
        }

        /// <summary>
        /// Children are repositioned before the container itself.
        /// </summary>
        public override void Reposition()
        {
            foreach (UIControl c in children)
            {
                c.Reposition();
            }

            base.Reposition();
        }

        /// <summary>
        /// Children pack first so their sizes are final before FitChildren measures them.
        /// </summary>
        public override void Pack()
        {
            foreach(UIControl c in children)
            {
                c.Pack();
            }

            FitChildren();
        }

        /// <summary>
        /// Example: if the children's bounds start at (10, 20) and this position is (50, 50), every
        /// child moves by (40, 30) so the bounds' corner lands on the container position;
        /// dimensions then takes the bounds' width and height with x and y zeroed.
        /// </summary>
        protected void FitChildren()
        {
            // size to fit the childer if desired
            if (info.fitChildren)
            {
                UIChildrenBounds v = new UIChildrenBounds(this);
                Accept(v);

                Rect bounds = v.bounds;

                Vector2 offset = new Vector2(-bounds.x, -bounds.y) + this.position;
                foreach (UIControl c in children)
                {
                    c.position += offset;
                }
                bounds.x = bounds.y = 0f;
                this.dimensions = bounds;

                base.Reposition();
            }
        }

        /// <summary>
        /// Null becomes empty; every label in the subtree is set, not just direct children.
        /// </summary>
        public void SetTextInChildLabels(string s)
        {
            if (s == null)
                s = string.Empty;
            
            List<UIControl_Label> labels = this.FindControls<UIControl_Label>();
            if(labels != null)
            {
                foreach(UIControl_Label label in labels)
                {
                    label.text = s;
                }
            }
        }

        /// <summary>
        /// Depth-first: each child is tested before its own subtree, so the first match in that
        /// order wins; a child with the right id but the wrong type only logs a warning and the
        /// search goes on.
        /// </summary>
        public T FindControl<T>(string id, bool recursive = true) where T : UIControl
        {
            foreach (UIControl c in children)
            {
                if(c.id == id)
                {
                    if (c is T)
                        return c as T;
                    else
                        Debug.LogWarning("Found a controller with id: '" + id + "', but its type is " + c.GetType().ToString() + " instead of " + typeof(T).ToString());
                }

                if(recursive && (c as UIControl_Container) != null)
                {
                    UIControl i = (c as UIControl_Container).FindControl<T>(id, true);
                    if (i != null)
                        return i as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first control of type T in the same depth-first order; the container itself
        /// is never tested.
        /// </summary>
        public T FindControl<T>(bool recursive = true) where T : UIControl
        {
            foreach (UIControl c in children)
            {
                if (c is T)
                    return c as T;

                if (recursive && (c as UIControl_Container) != null)
                {
                    UIControl i = (c as UIControl_Container).FindControl<T>(true);
                    if (i != null)
                        return i as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends into listToAddTo when one is given, so recursive calls share one list and
        /// results come back in depth-first order.
        /// </summary>
        public List<T> FindControls<T>(List<T> listToAddTo = null, bool recursive = true) where T : UIControl
        {
            if (listToAddTo == null)
                listToAddTo = new List<T>();

            foreach (UIControl c in children)
            {
                if (c is T)
                    listToAddTo.Add(c as T);

                if(recursive && (c as UIControl_Container) != null)
                {
                    (c as UIControl_Container).FindControls<T>(listToAddTo, true);
                }
            }
            return listToAddTo;
        }

        /// <summary>
        /// __toStringTabs is raised around the children so their text is indented one level deeper,
        /// and it is restored before returning.
        /// </summary>
        public override string ToString()
        {
            string s = base.ToString();
            ++__toStringTabs;
            foreach(UIControl c in children)
            {
                s += c.ToString();
            }
            --__toStringTabs;
            return s;
        }

        /// <summary>
        /// SkipBranch from this control's own visit skips its children but reports Continue, so the
        /// parent goes on with the siblings; Abort from any child stops the whole walk at once, and
        /// any other child result lets the loop continue.
        /// </summary>
        public override VisitResult Accept(UIControlVisitor visitor, int depth)
        {
            VisitResult r = base.Accept(visitor, depth);
            if (r == VisitResult.Abort)
                return VisitResult.Abort;
            else if (r == VisitResult.SkipBranch)
                return VisitResult.Continue;

            ++depth;

            foreach (UIControl c in children)
            {
                r = c.Accept(visitor, depth);
                if (r == VisitResult.Abort)
                    return VisitResult.Abort;
            }

            return VisitResult.Continue;
        }

        /// <summary>
        /// Edges are inclusive: for a rect at x 10 with width 20, both x 10 and x 30 hit.
        /// </summary>
        public static bool DefaultCollideFunc(UIControl control, Vector2 pos)
        {
            Rect r = control.ComputeScreenRect();
            if (r.x <= pos.x && r.y <= pos.y && r.x + r.width >= pos.x && r.y + r.height >= pos.y)
                return true;

            return false;
        }

        /// <summary>
        /// Zero when children is null.
        /// </summary>
        public int ChildCount()
        {
            return (this.children != null) ? this.children.Count : 0;
        }

        public bool Collide(Vector2 pos)
        {
            if(customCollideFunc == null)
                return DefaultCollideFunc(this, pos);

            return customCollideFunc(this, pos);
        }

        public override void OnBecomeVisible()
        {
            base.OnBecomeVisible();

            foreach(UIControl c in children)
            {
                c.OnBecomeVisible();
            }
        }

        /// <summary>
        /// Containers recurse, which also clears their own handlers, while plain controls have
        /// theirs removed directly.
        /// </summary>
        public void RemoveHandlersOfTypeRecursively<T>() where T : UIControlHandler
        {
            RemoveHandlersOfType<T>();

            if (children == null)
                return;

            foreach (UIControl c in children)
            {
                // check if it's a container
                UIControl_Container cont = c as UIControl_Container;

                if(cont != null)
                {
                    cont.RemoveHandlersOfTypeRecursively<T>();
                }
                else
                {
                    c.RemoveHandlersOfType<T>();
                }
            }
        }

        /// <summary>
        /// True only on the frame a button from 0 to 3 goes down while the pointer is over this
        /// control; IsInputOver instead accepts any of those buttons being held.
        /// </summary>
        public bool IsTapped()
        {
            if (Input.GetMouseButtonDown(0) ||
                Input.GetMouseButtonDown(1) ||
                Input.GetMouseButtonDown(2) ||
                Input.GetMouseButtonDown(3))
            {
                Vector2 p = Input.mousePosition;
                // Input.mousePosition has its origin at the bottom left, so with Screen.height 600
                // a mouse y of 100 becomes 500, measured from the top.
                p.y = Screen.height - p.y;
                if (Collide(p))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsInputOver()
        {
            if (Input.GetMouseButton(0) ||
                Input.GetMouseButton(1) ||
                Input.GetMouseButton(2) ||
                Input.GetMouseButton(3))
            {
                Vector2 p = Input.mousePosition;
                p.y = Screen.height - p.y;
                if (Collide(p))
                {
                    return true;
                }
            }

            return false;
        }

    }
}
