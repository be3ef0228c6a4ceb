/*
 * Copies an activity's seven schedule timestamps and its order's delay flag into an immutable
 * value, which ApplyTo can later write back onto an activity.
 */
using Microsoft.EntityFrameworkCore;
using SyncPlanLite.dto;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using SyncPlanLite.view;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows.Forms;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        private readonly partial record struct ShiftEarlierOptions : IEquatable<ShiftEarlierOptions>
        {
        }

        /// <summary>
        /// Being a readonly record struct, two values are equal only when all eight fields match,
        /// so comparing two captures shows whether a placement changed.
        /// </summary>
        private readonly record struct PlacedTimes(
            DateTime PrepareStart,
            DateTime PrepareEnd,
            DateTime Start,
            DateTime End,
            DateTime TeardownStart,
            DateTime TeardownEnd,
            DateTime? FixStart,
            int IsDelay)
        {
            public static PlacedTimes Of(Activity a)
            {
                // The delay flag is read from the activity's order, not the activity, so
                // order-level state is captured too.
                return new(a.PrepareStartTime, a.PrepareEndTime, a.StartTime, a.EndTime,
                    a.TeardownStartTime, a.TeardownEndTime, a.FixStartTime,
                    a.MfgOrderData.GetIsDelay());
            }

            public void ApplyTo(Activity a)
            {
                a.PrepareStartTime = PrepareStart;
                a.PrepareEndTime = PrepareEnd;
                a.StartTime = Start;
                a.EndTime = End;
                a.TeardownStartTime = TeardownStart;
                a.TeardownEndTime = TeardownEnd;
                a.FixStartTime = FixStart;
                // Writes the delay flag back onto the order after the time fields are restored.
                a.MfgOrderData.SetIsDelay(IsDelay);
            }
        }
    }
}
