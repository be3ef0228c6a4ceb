/*
 * Ribbon item events a handler can bind to; the enum is internal by default.
 */
namespace SyncPlanLite.view.control.ribbon;

enum RibbonEvent
{
    ItemClick,
    CheckedChanged,
    EditValueChanged
}
