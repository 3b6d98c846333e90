// The stand-in phone's list gestures and pages (not AndroidX ItemTouchHelper or ViewPager2):
// swipes and drags run through the ItemTouchHelper callback in Android's order, and pager pages
// are fragments resumed while shown. (The adapters' layout passes are in Hosts.cs.)
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Android.Phone;

public sealed partial class Phone
{
    (RecyclerView List, ItemTouchHelper.Callback Callback, RecyclerView.ViewHolder Holder) Gesture(string list, int n)
    {
        var view = FindShown(list, 1) as RecyclerView ?? throw new PhoneException("#" + list + " is not a list");
        var callback = view.ItemTouchHelper?.TouchCallback ?? throw new PhoneException("#" + list + " takes no swipes or drags");
        var holder = n <= view.Holders.Count ? view.Holders[n - 1] : throw new PhoneException("only " + view.Holders.Count + " items in #" + list);
        return (view, callback, holder);
    }

    static void Touch(View view, MotionEventActions action, float x, float y) =>
        view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, x, y, 0));

    // A finger moves the row sideways past half its width and lifts.
    void Swipe(string list, int n, string direction)
    {
        var (view, callback, holder) = Gesture(list, n);
        var dir = direction == "left" ? ItemTouchHelper.Left : direction == "right" ? ItemTouchHelper.Right : throw new PhoneException("usage: swipe LIST N left|right");
        var canvas = new Canvas();
        Touch(view, MotionEventActions.Down, 0, 0);
        // The layout direction is always passed as 0 (left to right), while ItemTouchHelper passes
        // the RecyclerView's own layout direction, so a swipe direction given as Start or End
        // resolves here as in a left-to-right layout.
        var flags = callback.ConvertToAbsoluteDirection(callback.GetMovementFlags(view, holder), 0);
        if (!callback.IsItemViewSwipeEnabled || ((flags >> 8) & dir) == 0)
        {
            Touch(view, MotionEventActions.Up, 0, 0);
            output.AppendLine("(the row does not swipe " + direction + ")");
            return;
        }
        var width = holder.ItemView.Width;
        var sign = dir == ItemTouchHelper.Left ? -1 : 1;
        var dx = 0f;
        callback.OnChildDraw(canvas, view, holder, 0, 0, ItemTouchHelper.ActionStateSwipe, true);
        for (var k = 1; k <= 5; k++)
        {
            dx = sign * width * k / 8f;
            Touch(view, MotionEventActions.Move, dx, 0);
            callback.OnChildDraw(canvas, view, holder, dx, 0, ItemTouchHelper.ActionStateSwipe, true);
        }
        if (canvas.Text != null)
        {
            output.AppendLine("(drawn under the row: " + Quote(canvas.Text) + " on " + canvas.Fill + ")");
        }
        Touch(view, MotionEventActions.Up, dx, 0);
        var release = callback.ConvertToAbsoluteDirection(callback.GetMovementFlags(view, holder), 0);
        // A swipe counts only when the row has moved past a fixed half of its width;
        // ItemTouchHelper instead asks the callback's GetSwipeThreshold and also accepts a fast
        // fling, and this stub calls neither.
        if (((release >> 8) & dir) != 0 && Math.Abs(dx) > width * 0.5f)
        {
            callback.OnChildDraw(canvas, view, holder, sign * width, 0, ItemTouchHelper.ActionStateSwipe, false);
            callback.OnSwiped(holder, dir);
        }
        else
        {
            callback.OnChildDraw(canvas, view, holder, dx * 2 / 3, 0, ItemTouchHelper.ActionStateSwipe, false);
            callback.OnChildDraw(canvas, view, holder, dx / 3, 0, ItemTouchHelper.ActionStateSwipe, false);
        }
        callback.ClearView(view, holder);
    }

    // A long press picks the row up; it is moved one row at a time to its place and let go.
    void Drag(string list, int from, int to)
    {
        var (view, callback, holder) = Gesture(list, from);
        if (to > view.Holders.Count)
        {
            throw new PhoneException("only " + view.Holders.Count + " items in #" + list);
        }
        var canvas = new Canvas();
        Touch(view, MotionEventActions.Down, 0, 0);
        holder.ItemView.PerformLongClick();
        var flags = callback.ConvertToAbsoluteDirection(callback.GetMovementFlags(view, holder), 0);
        var sign = to > from ? 1 : -1;
        if (!callback.IsLongPressDragEnabled || ((flags >> 16) & (sign > 0 ? ItemTouchHelper.Down : ItemTouchHelper.Up)) == 0)
        {
            Touch(view, MotionEventActions.Up, 0, 0);
            output.AppendLine("(the row does not drag that way)");
            return;
        }
        var dy = 0f;
        callback.OnChildDraw(canvas, view, holder, 0, 0, ItemTouchHelper.ActionStateDrag, true);
        for (var position = from - 1; position != to - 1;)
        {
            for (var half = 0; half < 2; half++)
            {
                dy += sign * RecyclerView.RowHeight / 2f;
                Touch(view, MotionEventActions.Move, 0, dy);
                callback.OnChildDraw(canvas, view, holder, 0, dy, ItemTouchHelper.ActionStateDrag, true);
            }
            // The drop target is always the next row in the drag direction; the callback's
            // CanDropOver and ChooseDropTarget, which ItemTouchHelper uses to pick targets, are
            // never called.
            var target = view.Holders[position + sign];
            var toPosition = target.AdapterPosition;
            if (!callback.OnMove(view, holder, target))
            {
                break;
            }
            callback.OnMoved(view, holder, position, target, toPosition, 0, (int)dy);
            if (holder.AdapterPosition == position)
            {
                break;
            }
            position = holder.AdapterPosition;
        }
        Touch(view, MotionEventActions.Up, 0, dy);
        callback.OnChildDraw(canvas, view, holder, 0, dy / 2, ItemTouchHelper.ActionStateDrag, false);
        callback.ClearView(view, holder);
    }

    internal void PlacePages(AndroidX.ViewPager2.Widget.ViewPager2 pager)
    {
        if (pager.Adapter is not AndroidX.ViewPager2.Adapter.FragmentStateAdapter adapter)
        {
            return;
        }
        var manager = adapter.FragmentActivity.SupportFragmentManager;
        // A negative limit is treated as zero, so only the current page is created here;
        // ViewPager2 instead leaves its default negative limit to its RecyclerView's own caching.
        var limit = Math.Max(0, pager.OffscreenPageLimit);
        var count = adapter.ItemCount;
        for (var position = Math.Max(0, pager.CurrentItem - limit); position <= Math.Min(count - 1, pager.CurrentItem + limit); position++)
        {
            if (!pager.Pages.ContainsKey(position))
            {
                var fragment = adapter.CreateFragment(position);
                fragment.ContainerView = new Android.Widget.FrameLayout(pager.Context);
                fragment.PhoneMaxState = 3;
                pager.Pages[position] = fragment;
                pager.SetChildren(pager.Pages.OrderBy(p => p.Key).Select(p => p.Value.ContainerView));
                fragment.Tag = "f" + position;
                Add(manager, fragment);
            }
        }
        // The page that leaves is paused before the new one resumes.
        foreach (var page in pager.Pages.Where(p => p.Key != pager.CurrentItem).Select(p => p.Value).Append(pager.Pages.GetValueOrDefault(pager.CurrentItem)))
        {
            if (page != null && manager.Fragments.Contains(page))
            {
                page.PhoneMaxState = page == pager.Pages.GetValueOrDefault(pager.CurrentItem) ? FragmentResumed : 3;
                MoveTo(page, Math.Min(ManagerState(manager), page.PhoneMaxState));
            }
        }
    }
}
