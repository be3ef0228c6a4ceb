/*
 * Pastes clipboard contents into the form as an undoable command, keeping the Clone of the
 * clipboard taken at construction so Undo can put it back on the form.
 */
using SyncPlanLite.util;

namespace SyncPlanLite.command
{
public class PasteCommand : UndoableCommand
    {
        private readonly ClipBoard _clipBoard;
        private readonly SmartGanttForm _smartGanttForm;
        private readonly ClipBoard _originalClipBoard;

        public PasteCommand(SmartGanttForm form, ClipBoard clipBoard) : base(form)
        {
            _clipBoard = clipBoard;
            _smartGanttForm = form;
            _originalClipBoard = clipBoard.Clone();
        }

        public override bool Run()
        {
            return _clipBoard.Paste(_smartGanttForm);
        }

        public override void Undo()
        {
            // The snapshot is placed on the form before base.Undo, so the form already holds it
            // while the base undo runs.
            _smartGanttForm.ClipBoard = _originalClipBoard;
            base.Undo();
        }
    }
}
