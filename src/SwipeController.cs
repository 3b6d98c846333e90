/*
 * Adds drag-to-reorder and swipe-to-reveal delete buttons to a RecyclerView through
 * ItemTouchHelper. Vertical drags reorder the ItemAdapter's items one step at a time. Once the
 * gesture is cleared, the net move is reported once. While a row is swiped sideways, OnChildDraw
 * paints a rounded button behind it, and the button turns active once the row passes a third of
 * its width. A touch listener catches the finger release and raises SwipeActionEvent for an active
 * button. It also sets swipeBack, so ConvertToAbsoluteDirection returns 0 and the row slides back
 * instead of being swiped out. The arguments of the latest draw frame are cached in fields that
 * the touch handler and text drawing read.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using myDepartures.Adapters;
using System;

using static Android.Icu.Text.CaseMap;
using static System.Net.Mime.MediaTypeNames;
using static AndroidX.RecyclerView.Widget.ItemTouchHelper;
using ResourceApp = Android.Resource;
using Android.Views;
using AndroidX.AppCompat.App;
using static Android.App.Assist.AssistStructure;
using static Android.Content.ClipData;

namespace myDepartures
{
    public class SwipeController : Callback
    {
        /// <summary>
        /// Raised on release with the adapter position of the swiped row and the side whose button
        /// was active.
        /// </summary>
        public delegate void SwipeActionHandler(int position, SwipeAction action);
        public event SwipeActionHandler SwipeActionEvent; 

        public delegate void DragActionHandler(int oldPosition, int newPosition, bool ended);
        /// <summary>
        /// Raised on every drag frame whose vertical offset exceeds 20 pixels, so one drag can
        /// raise it many times.
        /// </summary>
        public event EventHandler DragTreshold;

        public delegate void ItemMovedHandler(int position);
        /// <summary>
        /// Raised by OnMoved after each single-step move, with the position the row moved to.
        /// </summary>
        public event ItemMovedHandler ItemMoved;
        /// <summary>
        /// Raised from ClearView with the first and last positions of a finished drag; ended is
        /// true on every call from this class.
        /// </summary>
        public event DragActionHandler DragActionEvent;

        private ItemAdapter adapter;

        /// <summary>
        /// SwipeLeftDisabled suppresses frames with positive dX and blocks the LEFT action, which
        /// the draw code reaches for rows moving right; SwipeRightDisabled does the same for
        /// negative dX and RIGHT.
        /// </summary>
        public bool SwipeLeftDisabled = false;
        public bool SwipeRightDisabled = false;
        /// <summary>
        /// Set by the touch handler on finger up or cancel, and consumed once by
        /// ConvertToAbsoluteDirection.
        /// </summary>
        bool swipeBack = false;

        /// <summary>
        /// Which side of the row is revealed, taken from the sign of the last swipe offset.
        /// </summary>
        ButtonsState buttonShowedState = ButtonsState.GONE;
        RectF buttonInstance = null;
        /// <summary>
        /// Arguments of the latest OnChildDraw call that passed the disabled checks; drawText reads
        /// _dX, and the touch handler reads _viewHolder and _recyclerView.
        /// </summary>
        Canvas _c;
        RecyclerView _recyclerView;
        RecyclerView.ViewHolder _viewHolder;
        float _dX;
        float _dY;
        int _actionState;
        bool _isCurrentlyActive;

        private enum ButtonsState
        {
            GONE,
            LEFT_VISIBLE,
            RIGHT_VISIBLE
        }

        private enum ButtonVisualState
        {
            LEFT_ACTIVE,
            RIGHT_ACTIVE,
            NONACTIVE
        }
        /// <summary>
        /// Whether the swipe has gone past buttonWidth in either direction; this decides which
        /// action is fired and the button's fill colour.
        /// </summary>
        ButtonVisualState buttonVisualState = ButtonVisualState.NONACTIVE;

        /// <summary>
        /// Starting value only; OnChildDraw replaces it with a third of the row width on every
        /// frame that passes the disabled checks.
        /// </summary>
        float buttonWidth = 300;

        /// <summary>
        /// -1 means no drag is in progress; ClearView resets both fields to -1.
        /// </summary>
        int dragFrom = -1;
        int dragTo = -1;


        public override bool IsItemViewSwipeEnabled => true;
        public override bool IsLongPressDragEnabled => true;

        public SwipeController(ItemAdapter adapter)
        {
            this.adapter = adapter;
        }

        /// <summary>
        /// Rows may be dragged up or down and swiped left or right.
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            var dragFlags = ItemTouchHelper.Up | ItemTouchHelper.Down;
            var swipeFlags = ItemTouchHelper.Left | ItemTouchHelper.Right;
            return MakeMovementFlags(dragFlags, swipeFlags);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // The adapter reorders its items on each step. Returning true tells ItemTouchHelper
            // the move was accepted. The gesture's first start and latest target are kept for
            // ClearView.
            if (dragFrom == -1)
                dragFrom = viewHolder.AdapterPosition;
            dragTo = target.AdapterPosition;
            adapter.onItemMove(viewHolder.AdapterPosition, target.AdapterPosition);
            return true;
        }

        public override void OnMoved(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, int fromPos, RecyclerView.ViewHolder target, int toPos, int x, int y)
        {
            base.OnMoved(recyclerView, viewHolder, fromPos, target, toPos, x, y);
            ItemMoved?.Invoke(toPos);
        }
        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {          
        }

        public override int ConvertToAbsoluteDirection(int flags, int layoutDirection)
        {
            // ItemTouchHelper asks for the swipe direction when the finger lifts; answering 0 once
            // after a release makes it treat the swipe as not done and animate the row back. The
            // flag is cleared here so the next gesture behaves normally.
            if (swipeBack)
            {
                swipeBack = false;
                return 0;
            }
            return base.ConvertToAbsoluteDirection(flags, layoutDirection);
        }
        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            base.ClearView(recyclerView, viewHolder);
            // Example: a drag from 2 over 3 to 4 calls OnMove with (2,3) and then (3,4), leaving
            // dragFrom 2 and dragTo 4, so one event (2, 4, true) is raised; a drag back to 2
            // raises none.
            if (dragFrom != -1 && dragTo != -1 && dragFrom != dragTo)
            {
                DragActionEvent?.Invoke(dragFrom, dragTo, true);
            }
            dragFrom = dragTo = -1;
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            // Returning before the base draw leaves the row untranslated, so a disabled direction
            // shows neither movement nor button.
            if (SwipeLeftDisabled && dX > 0)
            {
                buttonShowedState = ButtonsState.GONE;
                buttonVisualState = ButtonVisualState.NONACTIVE;
                return;
            }
            if (SwipeRightDisabled && dX < 0)
            {
                buttonShowedState = ButtonsState.GONE;
                buttonVisualState = ButtonVisualState.NONACTIVE;
                return;
            }
            _c = c;
            _recyclerView = recyclerView;
            _viewHolder = viewHolder;
            _dX = dX;
            _dY = dY;
            _actionState = actionState;
            _isCurrentlyActive = isCurrentlyActive;

            // Integer division of the row width: a 1080 px row gives 360.
            buttonWidth = viewHolder.ItemView.Width / 3;

            if (dX > 0f)
            {
                buttonShowedState = ButtonsState.LEFT_VISIBLE;
            }
            else if (dX < 0f)
            {
                buttonShowedState = ButtonsState.RIGHT_VISIBLE;
            }
            else
            {
                buttonShowedState = ButtonsState.GONE;
            }

            if (actionState == ItemTouchHelper.ActionStateDrag)
            {
                // Threshold of 20 pixels of vertical offset.
                if (Math.Abs(dY) > 20)
                {
                    DragTreshold?.Invoke(this, EventArgs.Empty);
                }
                base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
            if (actionState == ItemTouchHelper.ActionStateSwipe)
            {
                // Only a nonzero offset reaches here. Past buttonWidth, the matching button turns
                // active: dX 400 against a 360 threshold gives LEFT_ACTIVE, while dX -200 gives
                // NONACTIVE.
                if (buttonShowedState != ButtonsState.GONE)
                {
                    if (dX > buttonWidth)
                    {
                        buttonVisualState = ButtonVisualState.LEFT_ACTIVE;
                    }
                    else if (dX < -(buttonWidth))
                    {
                        buttonVisualState = ButtonVisualState.RIGHT_ACTIVE;
                    }
                    else
                    {
                        buttonVisualState = ButtonVisualState.NONACTIVE;
                    }
                    base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
                }
                else
                {
                    // A swipe frame with zero offset, such as the first one, attaches the release
                    // listener; removing it first keeps at most one subscription.
                    recyclerView.Touch -= RecyclerView_Touch;
                    recyclerView.Touch += RecyclerView_Touch;
                }
                // Painted after the base call has translated the row, using the cached canvas and
                // holder.
                drawButtons(_c, _viewHolder);
            }
        }


        void RecyclerView_Touch(object sender, View.TouchEventArgs e)
        {
            // Only Up and Cancel count as a release; any other action sets swipeBack back to
            // false.
            swipeBack = e.Event.Action == MotionEventActions.Cancel || e.Event.Action == MotionEventActions.Up;
            if (swipeBack)
            {
                // An action is raised only when the row was past the threshold on the last frame
                // and that direction is enabled; the listener then detaches until the next
                // zero-offset swipe frame.
                if (buttonVisualState == ButtonVisualState.LEFT_ACTIVE && !SwipeLeftDisabled)
                {
                    SwipeActionEvent?.Invoke(_viewHolder.AdapterPosition, SwipeAction.LEFT);
                }
                if (buttonVisualState == ButtonVisualState.RIGHT_ACTIVE && !SwipeRightDisabled)
                {
                    SwipeActionEvent?.Invoke(_viewHolder.AdapterPosition, SwipeAction.RIGHT);
                }
                _recyclerView.Touch-= RecyclerView_Touch;
            }
            // Left unhandled so the RecyclerView and ItemTouchHelper still receive the event and
            // finish the gesture.
            e.Handled = false;
        }

        private void drawButtons(Canvas c, RecyclerView.ViewHolder viewHolder)
        {
            // The rectangle covers the row inset by 5 px on each side; afterwards it is kept in
            // the buttonInstance field, or null when no side is revealed.
            RectF buttonInstance = null;
            float cornerRadius = 16;
            View itemView = viewHolder.ItemView;
            Paint p = new Paint();

            Paint borderPaint = new Paint();
            borderPaint.SetStyle(Paint.Style.Stroke);
            borderPaint.Color = Android.Graphics.Color.White;
            borderPaint.StrokeWidth = 10;

            this.buttonInstance = null;

            if (buttonShowedState == ButtonsState.LEFT_VISIBLE || buttonShowedState == ButtonsState.RIGHT_VISIBLE)
            {
                buttonInstance = new RectF(itemView.Left + 5, itemView.Top + 5, itemView.Width - 5, itemView.Bottom - 5);
                // Left active uses the app's red colour resource, right active the platform red,
                // otherwise gray; a 10 px white stroke then outlines the same rectangle.
                if (buttonVisualState == ButtonVisualState.LEFT_ACTIVE)
                {
                    p.Color = new Android.Graphics.Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.red));
                }
                else if (buttonVisualState == ButtonVisualState.RIGHT_ACTIVE)
                {
                    p.Color = Android.Graphics.Color.Red;
                }
                else
                {
                    p.Color = Android.Graphics.Color.Gray;
                }

                c.DrawRoundRect(buttonInstance, cornerRadius, cornerRadius, p);
                c.DrawRoundRect(buttonInstance, cornerRadius, cornerRadius, borderPaint);
                // A row moving right shows the deletelayer label and one moving left the Delete
                // label, both upper-cased.
                if (buttonShowedState == ButtonsState.LEFT_VISIBLE)
                {
                    drawText(Android.App.Application.Context.Resources.GetString(Resource.String.deletelayer).ToUpper(), c, buttonInstance);
                }
                else
                {
                    drawText(Android.App.Application.Context.Resources.GetString(Resource.String.Delete).ToUpper(), c, buttonInstance);
                }
            }

            this.buttonInstance = buttonInstance;
        }

        private void drawText(string text, Canvas c, RectF button)
        {
            // The label is placed relative to the cached offset _dX, not the rectangle's left
            // edge; putting the baseline half a text height below the rectangle's centre roughly
            // centres it vertically.
            float textSize = Android.App.Application.Context.Resources.GetDimension(Resource.Dimension.text_size_normal);
            Paint p = new Paint();
            p.Color = Android.Graphics.Color.White;
            p.AntiAlias = true;
            p.TextSize = textSize;

            float textWidth = p.MeasureText(text);
            // Example with dX 600, buttonWidth 360 and text 200 px wide: x = 600 - 200 - 90 = 310,
            // so the label ends 90 px before the row's shifted left edge. On the right side, with
            // dX -600 and a 1070 px wide rectangle, x = -600 + 1070 + 90 = 560.
            if (buttonShowedState == ButtonsState.LEFT_VISIBLE)
                c.DrawText(text, _dX - textWidth - buttonWidth / 4, button.CenterY() + textSize / 2, p);
            else if (buttonShowedState == ButtonsState.RIGHT_VISIBLE)
                c.DrawText(text, _dX + button.Width() + buttonWidth / 4, button.CenterY() + textSize / 2, p);

        }
    }
}
