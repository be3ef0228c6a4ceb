using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using System.Linq.Expressions;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using Microsoft.EntityFrameworkCore;
using System.IO.Compression;
using System.Text.Json;

namespace SyncPlanLite.viewmodel
{
    /// <summary>
    /// 간트차트 Data Model
    /// </summary>
    public partial class GanttModel
    {
    }
}
