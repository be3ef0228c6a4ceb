/*
 * Tests a pressed key against one shortcut under one of four matching rules.
 */
using System.Windows.Forms;
using SyncPlanLite.command;
using SyncPlanLite.modules;

namespace SyncPlanLite.application;

/// <summary>단축키 한 줄: 어느 키를, 어떻게 맞을 때, 어느 항목을.</summary>
public sealed record KeyBinding(Keys Key, KeyMatch Match, string Entry)
{
    private const Keys Modifiers = Keys.Control | Keys.Shift | Keys.Alt;

    public bool Matches(Keys keyData)
    {
        // Modifier bits are stripped for the base-key check; for Ctrl+Shift+S with Key S, Exact
        // fails, AnyModifiers and Control match, and Alt fails.
        Keys data = keyData & ~Modifiers;
        return Match switch
        {
            KeyMatch.Exact => keyData == Key,
            KeyMatch.AnyModifiers => data == Key,
            KeyMatch.Control => data == Key && (keyData & Keys.Control) == Keys.Control,
            KeyMatch.Alt => data == Key && (keyData & Keys.Alt) == Keys.Alt,
            _ => false,
        };
    }
}
