/*
 * Shows dialogs through DialogHost one at a time. ShowDialogAsync queues a request under a lock
 * and starts ProcessQueueAsync, which takes the head of the queue and shows it on the UI thread.
 * When DialogHost.Show returns, it clears the open flag and processes the next request. The queue,
 * the open flag and the current content type are shared state, guarded by locking the queue list.
 * A caller's task completes with true after its dialog has been shown, and with false when a newer
 * request of the same content type replaces it.
 */
using System.Collections.Generic;
using Avalonia.Threading;
using DialogHostAvalonia;
using System.Threading.Tasks;

namespace IxreZo.Desktop.Services;

public class DialogService : IDialogService
{
    private readonly List<DialogRequest> _queue = [];

    /// <summary>
    /// This is true from the moment a request is dequeued until its DialogHost.Show finishes or
    /// fails.
    /// </summary>
    private bool _isDialogOpen = false;

    /// <summary>
    /// Holds the content type of the dialog now on screen, so that repeat requests of that type can
    /// be dropped.
    /// </summary>
    private Type _currentDialogType = null!;

    public async Task ShowDialogAsync(object content, string identifier = null!, bool isPriority = false)
    {
        identifier ??= "Window";

        // Continuations run asynchronously, so completing this source inside the lock does not run
        // the caller's code inline.
        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        var request = new DialogRequest(content, identifier, tcs);

        lock (_queue)
        {
            // When a dialog of the same content type is already on screen, the call returns at
            // once and nothing is queued.
            if (_isDialogOpen && _currentDialogType == content.GetType())
            {
                return;
            }

            // The queue keeps at most one request per content type. An older queued request of the
            // same type is completed with false and removed or overwritten.
            var index = _queue.FindIndex(r => r.Content.GetType() == content.GetType());

            if (isPriority)
            {
                if (index != -1)
                {
                    _queue[index].Tcs.TrySetResult(false);
                    _queue.RemoveAt(index);
                }
                // A priority request goes to the head. An ordinary request that replaces another
                // keeps the old position, so a queue of A, B plus a new B becomes A, new B.
                _queue.Insert(0, request);
            }
            else
            {
                if (index != -1)
                {
                    _queue[index].Tcs.TrySetResult(false);
                    _queue[index] = request;
                }
                else
                {
                    _queue.Add(request);
                }
            }
        }

        // This is fire and forget. If a dialog is already open, the call exits at once, and the
        // queue drains when that dialog finishes.
        _ = ProcessQueueAsync();

        await tcs.Task;
    }

    public void Close(string identifier = null!)
    {
        identifier ??= "Window";

        try
        {
            // Any exception from closing is ignored.
            DialogHost.Close(identifier);
        }
        catch (Exception)
        {

        }
    }

    private async Task ProcessQueueAsync()
    {
        DialogRequest? request = null;

        lock (_queue)
        {
            // Only one dialog is shown at a time; other calls stop here.
            if (_isDialogOpen)
            {
                return;
            }

            if (_queue.Count > 0)
            {
                request = _queue[0];
                _queue.RemoveAt(0);
                _isDialogOpen = true;
                _currentDialogType = request.Content.GetType();
            }
        }

        if (request != null)
        {
            var success = false;

            try
            {
                // The awaited task spans the time DialogHost shows the dialog, so the next request
                // waits for it.
                await Dispatcher.UIThread.InvokeAsync(async () => await DialogHost.Show(request.Content, request.Identifier));

                success = true;

                request.Tcs.TrySetResult(true);
            }
            catch (Exception)
            {

                // On failure the request goes back to the head, the flag is released, and a retry
                // follows after one second.
                lock (_queue)
                {
                    _queue.Insert(0, request);
                    _isDialogOpen = false;
                    _currentDialogType = null!;
                }

                await Task.Delay(1000);

                _ = ProcessQueueAsync();
            }
            finally
            {
                // Only the success path releases the flag here, because the catch has already
                // released it on failure.
                if (success)
                {
                    lock (_queue)
                    {
                        _isDialogOpen = false;
                        _currentDialogType = null!;
                    }

                    _ = ProcessQueueAsync();
                }
            }
        }
    }

    private record DialogRequest(object Content, string Identifier, TaskCompletionSource<bool> Tcs);
}
