namespace Kraken.Core.Layout
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ErrorManagement.Exceptions;
    using ErrorManagement;

    using GameLogic;
    using Graphics.Sprites;
    using Assets.PackageData;

    using Interfaces;

    using OpenTK;

    /// <summary>
    /// A object that will display a list of object
    /// All these objects have to be ISizable
    /// </summary>
    public class ScrollableList : GameObject
    {
        internal const string PARSEDPACKAGENAME = "ScrollableList";
        /// <summary>
        /// The amount of room to allow for the mouse to move before we move the list
        /// </summary>
        private const float MOUSE_MOVE_MARGIN = 10;
        
        /// <summary>
        /// The default amount of padding between objects in the list in the Y direction
        /// </summary>
        protected const float ELEMENT_PADDING = 20;

        /// <summary>
        /// The value used to mark an unset container size
        /// </summary>
        protected const float DEFAULT_VAL = -1;

        /// <summary>
        /// The speed at which the list will slow down when released after moving
        /// </summary>
        private readonly float _ListMovementSpeed;

        /// <summary>
        /// Is the mouse down at the moment
        /// </summary>
        private bool _MouseIsDown;

        /// <summary>
        /// Has the mouse moved since the last time the mouse was pressed
        /// </summary>
        private bool _MouseMoved;

        /// <summary>
        /// The last known position of the mouse
        /// </summary>
        private Vector2 _PreviousMousePosition;

        /// <summary>
        /// The target position for the list's mouse position
        /// </summary>
        private Vector2 _TargetMousePosition;

        /// <summary>
        /// The prefix to be used on all containers
        /// </summary>
        private readonly string _ContainerPrefix;

        /// <summary>
        /// The total x-y value that containers can move
        /// </summary>
        protected Vector2 _MoveRange;

        /// <summary>
        /// The height of the rendering space for this scrollable list
        /// </summary>
        protected readonly float _Height;

        /// <summary>
        /// The anchor of the container
        /// </summary>
        protected Anchor _ContainerAnchor;

        /// <summary>
        /// The list of containers that hold all the objects for this list
        /// </summary>
        protected List<Container> _Containers;

        /// <summary>
        /// THe current bottom of the list in the parent space
        /// </summary>
        protected float _BottomOfList;

        /// <summary>
        /// The width of the list in pixels
        /// </summary>
        protected float _TotalListWidth;

        /// <summary>
        /// The width of the rendering space for this scrollable list
        /// </summary>
        protected readonly float _Width;

        /// <summary>
        /// The width of the list based on its contents
        /// </summary>
        protected float _CurrentWidth;

        /// <summary>
        /// The height of the list based on its contents
        /// </summary>
        protected float _CurrentHeight;

        /// <summary>
        /// The max width a container can be before adding another
        /// </summary>
        protected readonly float _ContainerMaxWidth;

        /// <summary>
        /// The max height a container can be before adding another
        /// </summary>
        protected readonly float _ContainerMaxHeight;

        /// <summary>
        /// Flag that controls if children should be clipped to the bounds of the list
        /// </summary>
        protected readonly bool _ClipToList;

        /// <summary>
        /// A custom clipper if the clip to list is on - krken will try to use the scrollable list's position and size otherwise
        /// </summary>
        protected Vector4 _CustomClipper;

        /// <summary>
        /// The amount of vertical space between objects
        /// </summary>
        protected float VerticalPadding { get; }
        
        /// <summary>
        /// The amount of horizontal space between objects
        /// </summary>
        protected float HorizontalPadding { get; }

        /// <summary>
        /// Is this scrollableList enabled for input
        /// </summary>
        public bool Enabled { get; set; }
        
        /// <summary>
        /// A flag to lock the scrollable list from horizontal movement
        /// </summary>
        public bool HorizontalLock { get; set; } = true;

        /// <summary>
        /// A flag to lock the scrollable list from vertical movement
        /// </summary>
        public bool VerticalLock { get; set; } = true;
        
        /// <summary>
        /// Action to be performed when the list moves
        /// </summary>
        public Action<Vector2> OnListMove;

        /// <summary>
        /// An action to be performed when this list is pressed
        /// </summary>
        public Action OnPress;

        /// <summary>
        /// An action to be performed when the mouse moves
        /// </summary>
        public Action<object> OnMove;

        /// <summary>
        /// Containers for this instance of the list
        /// </summary>
        public List<Container> Containers
        {
            get
            {
                return this._Containers;
            }
        }

        /// <summary>
        /// The percent value between 0 and 1 for positional changes from topleft to bottomright completely
        /// </summary>
        public Vector2 Proportion
        {
            get
            {
                return this.CurrentProportion();
            }
            set
            {
                this.SetListProportion(value);
            }
        }

        /// <summary>
        /// The width of this scrollable list rendering space
        /// </summary>
        public override float Width
        {
            get
            {
                return this._Width;
            }
        }

        /// <summary>
        /// The height of this scrollable list rendering space
        /// </summary>
        public override float Height
        {
            get
            {
                return this._Height;
            }
        }

        /// <summary>
        /// The width of this Scrollable list based on its container contents
        /// </summary>
        public float TotalContainerWidth
        {
            get
            {
                return this._TotalListWidth;
            }
        }

        /// <summary>
        /// The height of this scrollable list based on its container contents
        /// </summary>
        public float TotalContainerHeight
        {
            get
            {
                return this._CurrentHeight;
            }
        }

        /// <summary>
        /// Flag that tells if this scrollable list is pressed or not
        /// </summary>
        public bool Pressed
        {
            get
            {
                return this._MouseIsDown;
            }
        }
        
        /// <summary>
        /// The containers anchor
        /// </summary>
        public Anchor ContainerAnchor
        {
            get
            {
                return this._ContainerAnchor;
            }
        }

        /// <summary>
        /// The custom clipper bounds
        /// </summary>
        public Vector4 ClipperBounds
        {
            get
            {
                return this._CustomClipper;
            }
            set
            {
                this._CustomClipper = value;

                // cascade the update
                this.CascadeClipperUpdate();
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ScrollableList(Anchor parentAnchor, float width, float height, string containerPrefix, float containerHeight = -1, float containerWidth = -1, float listMovementSpeed = 0.1f, float verticalSpace = 0, float horizontalSpace = 0, bool clipToList = true, Vector4 customClipper = default(Vector4)) :
            base(true, false)
        {
            this._ContainerAnchor = new Anchor(containerPrefix + "-Anchor", parentAnchor.X, parentAnchor.Y);

            this._ContainerPrefix = containerPrefix;
            this._Width = width;
            this._Height = height;
            this._ContainerMaxHeight = containerHeight;
            this._ContainerMaxWidth = containerWidth;
            this._ListMovementSpeed = listMovementSpeed;
            this.VerticalPadding = verticalSpace;
            this.HorizontalPadding = horizontalSpace;
            this._ClipToList = clipToList;
            this._CustomClipper = customClipper;

            this._Containers = new List<Container>();

            this.ParentAnchor = parentAnchor;
            this._MouseIsDown = false;

            this.Enabled = true;

            // have the floating number start at the width and height to account for the first update of the objects
            this._MoveRange = new Vector2(this._Width, this._Height);

            // add the event hooks so that we can use the list
            Events.EventsService.HookEvent(Events.Defined.Input.MousePressed, this.OnMousePressed);
            Events.EventsService.HookEvent(Events.Defined.Input.MouseMoved, this.OnMouseMoved);
            Events.EventsService.HookEvent(Events.Defined.Input.MouseReleased, this.OnMouseReleased);
        }

        public ScrollableList(Container parentContainer, string containerPrefix, float containerHeight = -1, float containerWidth = -1, float listMovementSpeed = 0.1f, float verticalSpace = 0, float horizontalSpace = 0,bool clipToList = true, Vector4 customClipper = default(Vector4)) 
            : this(parentContainer.TopLeftAnchor, parentContainer.Width, parentContainer.Height, containerPrefix, containerHeight, containerWidth, listMovementSpeed, verticalSpace, horizontalSpace, clipToList, customClipper)
        {
            
        }

        /// <summary>
        /// Create another container for this list
        /// </summary>
        public void CreateContainer(IEnumerable<ISizable> objects, Vector2 offset = default(Vector2))
        {
            // STEP 1 - CREATE A CONTAINER THAT WIL FIT INSIDE THIS LIST

            // create the object that will contain everything
            Container container = new Container(string.Format("{0}-{1}", this._ContainerPrefix, this._Containers.Count + 1), this._ContainerAnchor,
                this._Width, this._Height, 0, 0, Container.HAlignment.LEFT, Container.VAlignment.TOP);

            // STEP 2 - PLACE THE OBJECT IN THE CONTAINER

            float objectHeight = 0;
            float objectWidth = 0;

            // set the offset of the container
            container.Offset = new Vector2(this._CurrentWidth, this._CurrentHeight) + offset;

            // get all the
            ISizable[] sizableObjects = objects as ISizable[] ?? objects.ToArray();
            foreach (ISizable sizable in sizableObjects)
            {
                sizable.ParentAnchor = container.TopLeftAnchor;
                
                float actualOffsetX = (sizable.Offset.X + offset.X);
                float actualOffsetY = (sizable.Offset.Y + offset.Y);

                // update the total size
                if (objectWidth < (actualOffsetX + sizable.Width))
                    objectWidth = (actualOffsetX + sizable.Width);
                if (objectHeight < (actualOffsetY + sizable.Height))
                    objectHeight = actualOffsetY + sizable.Height;

            }

            if (this._ClipToList)
            {
                foreach (Sprite s in sizableObjects.OfType<Sprite>())
                {
                    this.SetClipper(s);
                }
            }
            
            // this is to allow the count to grow if the container width exceeds max width
            float holder = objectWidth;

            // STEP 3 - RESIZE THE CONTAINER TO FIT TYE STUFF INSIDE IT

            // set the size of the container
            if ((Math.Abs(this._ContainerMaxWidth - -1) > 0.01f) && objectWidth > this._ContainerMaxWidth)
                objectWidth = this._ContainerMaxWidth;

            if ((Math.Abs(this._ContainerMaxHeight - -1) > 0.01f) && objectHeight > this._ContainerMaxHeight)
                objectHeight = this._ContainerMaxHeight;

            container.Height = objectHeight;
            container.Width = objectWidth;
          

            // STEP 4 - MODIFY THE MOVE RANGE IF NEED BE, AND CURRENT OFFSET OF THE LIST

            // set the current height and width
            this._CurrentHeight += objectHeight + this.VerticalPadding;

            // update the total lengths for end positions of list position
            if (this._CurrentHeight > this._BottomOfList)
            {
                this._BottomOfList = this._CurrentHeight;
                this._MoveRange.Y = this._BottomOfList - this._Height;
            }
            
            if (holder > this._TotalListWidth)
            {
                this._TotalListWidth = holder;
                this._MoveRange.X = this._TotalListWidth - this._Width;
            }

            // STEP 5 - ADD THE CONTAINER TO THE LIST

            // add the container
            this._Containers.Add(container);
            this._TotalListWidth = (holder > this._TotalListWidth) ? holder : this._TotalListWidth;
        }

        /// <summary>
        /// Sets the clipper for this sprite based on this current list / allotted region
        /// </summary>
        /// <param name="sprite"></param>
        protected virtual void SetClipper(Sprite sprite)
        {
            sprite.ClipperBounds = this.GetClipperBounds();
            sprite.SetClipperState(true);
        }

        /// <summary>
        /// Gets the current regions boundaries that should be used to clip sprite objects
        /// </summary>
        public Vector4 GetClipperBounds()
        {
            if (this._CustomClipper != default(Vector4))
                return this._CustomClipper;
            
            return new Vector4(this.ParentAnchor.X, this.ParentAnchor.Y, this._Width, this._Height);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if ((this._TargetMousePosition - this._PreviousMousePosition).Length <= 0.001f)
                return;

            // get the difference | & step it
            Vector2 difference = this._TargetMousePosition - this._PreviousMousePosition;
            difference *= this._ListMovementSpeed;

            // move the stepped
            this._PreviousMousePosition += difference;
            
            // move the container anchor
            float newY = this._ContainerAnchor.Y;
            if(!this.VerticalLock)
                newY += difference.Y;
            
            float newPositionX = this._ContainerAnchor.X;
            if(!this.HorizontalLock)
                newPositionX += difference.X;

            this._ContainerAnchor.SetPosition(newPositionX, newY);

            this.OnListMove?.Invoke(this.CurrentProportion());

            // set the position of the container to its movement anchor
            if (!this._MouseIsDown)
                this.ClampMovement();
        }

        private void ClampMovement()
        {
            // if it's in the wrong direction move back
            if (this._ContainerAnchor.Y > this.ParentAnchor.Y)
            {
                this._PreviousMousePosition.Y = this._ContainerAnchor.Y;
                this._TargetMousePosition.Y = this.ParentAnchor.Y;
            }
            else if (this._ContainerAnchor.Y + this._BottomOfList < this.ParentAnchor.Y + this._Height)
            {
                this._PreviousMousePosition.Y = this._ContainerAnchor.Y;

                if (this._BottomOfList >= this._Height)
                {
                    this._TargetMousePosition.Y = this.ParentAnchor.Y - (this._BottomOfList - this._Height);
                }
                else
                {
                    this._TargetMousePosition.Y = this.ParentAnchor.Y;
                }
            }



            if (this._ContainerAnchor.X > this.ParentAnchor.X)
            {
                this._PreviousMousePosition.X = this._ContainerAnchor.X;
                this._TargetMousePosition.X = this.ParentAnchor.X;
            }
            else if (this._ContainerAnchor.X + this._TotalListWidth < this.ParentAnchor.X + this._Width)
            {
                this._PreviousMousePosition.X = this._ContainerAnchor.X;

                if (this._TotalListWidth > this._Width)
                {
                    this._TargetMousePosition.X = this.ParentAnchor.X - (this._TotalListWidth - this._Width);
                }
                else
                {
                    this._TargetMousePosition.X = this.ParentAnchor.X;
                }
            }
        }

        public virtual void OnMousePressed(object data)
        {
            if (!this.Enabled) return;

            if (this._MouseIsDown)
                return;

            object[] values = (object[])data;
            float x = (float)values[0];
            float y = (float)values[1];

            this._MouseMoved = false;

            // ensure its inside the list boundaries
            if (x > this.ParentAnchor.X && x < (this.ParentAnchor.X + this._Width) &&
                y > this.ParentAnchor.Y && y < (this.ParentAnchor.Y + this._Height))
            {
                this._MouseIsDown = true;
                this.OnPress?.Invoke();
                this._PreviousMousePosition = this._TargetMousePosition = new Vector2(x, y);
            }
        }

        public virtual void OnMouseMoved(object data)
        {
            if (!this.Enabled) return;

            if (this._MouseIsDown)
            {
                this.OnMove?.Invoke(data);

                object[] values = (object[])data;
                float x = (float)values[0];
                float y = (float)values[1];

                // figure out how far the mouse has moved
                float difference = 0;

                if(!this.VerticalLock)
                    difference += (y - this._PreviousMousePosition.Y);
                if(!this.HorizontalLock)
                    difference += (x - this._PreviousMousePosition.X);

                // see if we already know its moved
                if (!this._MouseMoved)
                {
                    if (difference > MOUSE_MOVE_MARGIN || difference < (-1 * MOUSE_MOVE_MARGIN))
                        this._MouseMoved = true;
                }

                // if the mouse has moved
                if (this._MouseMoved)
                {
                    // set the target mouse position
                    this._TargetMousePosition = new Vector2(x, y);
                }
            }
        }

        public bool IsMoving()
        {
            return this._MouseMoved;
        }

        public void OnMouseReleased(object data)
        {
            this._MouseIsDown = false;

            if (this._MouseMoved)
            {
                this.ClampMovement();
            }
        }

        private void SetListProportion(Vector2 proportion)
        {
            this._PreviousMousePosition = this._TargetMousePosition;
            this._MouseIsDown = false;
            this._MouseMoved = false;

            float newY = (VerticalLock) ? 0 : this._MoveRange.Y * proportion.Y;
            float newX = (HorizontalLock) ? 0 : this._MoveRange.X * proportion.X;
            
            this._ContainerAnchor.SetPosition(this.ParentAnchor.X - newX, this.ParentAnchor.Y - newY);
        }
        
        private Vector2 CurrentProportion()
        {
            return new Vector2((this.ParentAnchor.X - this._ContainerAnchor.X) / this._MoveRange.X, (this.ParentAnchor.Y - this._ContainerAnchor.Y) / this._MoveRange.Y);
        }

        private void CascadeClipperUpdate()
        {
            foreach (Container c in this._Containers)
            {
                foreach (Sprite s in c.GetAllDependents<Sprite>())
                    s.ClipperBounds = this.GetClipperBounds();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            
            if(this._Containers != null)
                foreach (Container c in this._Containers)
                {
                    c.Dispose();
                }

            this._ContainerAnchor.Dispose();
            this._ContainerAnchor = null;
            this._Containers = null;
            
            // remove the event hooks
            Events.EventsService.UnHookEvent(Events.Defined.Input.MousePressed, this.OnMousePressed);
            Events.EventsService.UnHookEvent(Events.Defined.Input.MouseMoved, this.OnMouseMoved);
            Events.EventsService.UnHookEvent(Events.Defined.Input.MouseReleased, this.OnMouseReleased);
        }
        
        public override void LayoutPositionUpdate(Anchor anchor)
        {
            base.LayoutPositionUpdate(anchor);

            // move the container anchor too
            this._ContainerAnchor.Position = anchor.GetAbsolutePosition();

        }
    }
}
