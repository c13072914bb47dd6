/*
 * Point and rectangle values made of integer fields, shaped for Win32 window calls. Sequential
 * layout keeps the declared field order in memory so the structs marshal to native code. Their
 * public fields are what XmlSerializer writes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Evvovik.DeviceManager.Shell
{
    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    [Serializable]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
