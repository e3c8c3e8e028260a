using System;

using System.Drawing;
using System.Windows.Forms;
using TorbeRo.Box.TrayApp;
using TorbeRo.Box.TrayApp.Properties;

/// <summary>
/// Cycles a NotifyIcon through numbered icon resources on a timer and restores the idle icon when
/// stopped.
/// </summary>
public class AnimatedTrayIcon
{
    #region constants and member variables

    private readonly Timer mAnimationTimer = new Timer();

    private Icon mIcon = Resources.BoxTrayIcon;
    private System.Windows.Forms.NotifyIcon mTrayIconObject;
    bool mAnimating;

    private readonly Icon[] mAnimFrames;
    private int mAnimFrameCurrent;

    /// <summary> Number of animation frames </summary>
    public int FrameCount;

    /// <summary> Prefix of the frame icon resource names </summary>
    public string IconNamePrefix;

    #endregion


    #region properties

    /// <summary> Icon shown while the animation is stopped </summary>
    public void SetIdleIcon(Icon value)
    {
        mIcon = value;
    }

    public void SetAnimating(bool value)
    {
        mAnimating = value;
        // Turned off while frames play, the idle icon comes back at once.
        if (!mAnimating && mAnimationTimer.Enabled)
        {
            mTrayIconObject.Icon = mIcon;
        }
    }

    public bool GetAnimating()
    {
        return mAnimating;
    }

    /// <summary> Bind animation to a tray icon </summary>
    public void SetTrayIcon(NotifyIcon value)
    {
        mTrayIconObject = value;
    }

    private int _mMaxRound;
    #endregion

    /// <summary>
    /// Each tick advances one frame; a full pass through the frames counts as one round. With
    /// _mMaxRound 0 the animation runs until stopped, otherwise it stops once _mRound exceeds
    /// _mMaxRound.
    /// </summary>
    protected void OnTick(object sender, EventArgs e)
    {
        if (_mMaxRound == 0 || _mRound <= _mMaxRound)
        {
            mAnimFrameCurrent++;
            if (mAnimFrameCurrent >= mAnimFrames.Length)
            {
                mAnimFrameCurrent = 0;
                // Caps the counter so an unlimited animation cannot overflow the round count.
                if (_mRound < Int32.MaxValue)
                {
                    _mRound++;
                }

                // Stop if we completed all cycles
                if (_mMaxRound != 0 && _mRound > _mMaxRound)
                {
                    Stop();
                    return;
                }
            }
            // While animating is off the frame index still advances, so the icon resumes
            // mid-sequence when shown again.
            if (mAnimating)
            {
                mTrayIconObject.Icon = mAnimFrames[mAnimFrameCurrent];
            }
        }
        else
        {
            Stop();
        }
    }

    /// <summary>
    /// Frame resources are named prefix+1 through prefix+aFrames, for example "Sync1".."Sync4" for
    /// prefix "Sync" and 4 frames; a missing name leaves a null frame.
    /// </summary>
    public AnimatedTrayIcon(int aFrames, string aBaseResourceName)
    {
        FrameCount = aFrames;
        IconNamePrefix = aBaseResourceName;

        int totalFrames = FrameCount;
        mAnimFrames = new Icon[totalFrames];
        for (int i = 0; i < totalFrames; i++)
        {
            mAnimFrames.SetValue(Resources.ResourceManager.GetObject(IconNamePrefix + (i + 1)), i);
        }
        // 250 ms per frame, so 4 frames make one second per round.
        mAnimationTimer.Interval = 250;

        mAnimationTimer.Tick += OnTick;
    }

    /// <summary>
    /// Clears any pending StopAfterCycle limit so a restart loops indefinitely.
    /// </summary>
    public void Start()
    {
        if (_mMaxRound != 0)
        {
            _mMaxRound = 0;
        }
        if (!mAnimationTimer.Enabled)
            mAnimationTimer.Start();
    }

    /// <summary>
    /// Round 1 with limit 1 lets the current pass finish, then OnTick stops once the frame index
    /// wraps.
    /// </summary>
    public void StopAfterCycle()
    {
        _mRound = 1;
        _mMaxRound = 1;
    }

    /// <summary>
    /// Resets the round counter so a later StopAfterCycle starts counting from a clean state.
    /// </summary>
    protected void Stop()
    {
        _mRound = 1;
        mTrayIconObject.Icon = mIcon;
        mAnimationTimer.Stop();
    }

    private int _mRound = 1;
}
