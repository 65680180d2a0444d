using System;
using System.Globalization;

/// <summary>
/// Shared helpers: bit tests, number and date formatting for the displays, and the falling logic
/// on TetrisBitsHandler.PlayField.
/// </summary>
public static class MiscTools
{
    public static bool CheckBit(int value, int bit)
    {
        return (value & (1 << bit)) != 0;
    }

    /// <summary>
    /// A whole number with thousands separators: "12345" gives "12,345".
    /// </summary>
    public static string FormatNumber(string number)
    {
        return long.Parse(number, CultureInfo.InvariantCulture).ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A date saved as yyyy-MM-dd, shown as dd-MM-yyyy.
    /// </summary>
    public static string FormatDate(string date)
    {
        return DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The lowest row that cell (x, y) reaches falling straight down through empty cells of the
    /// given PlayField layer.
    /// </summary>
    public static int FindLower(int x, int y, int layer)
    {
        while (y > 0 && TetrisBitsHandler.PlayField[x, y - 1, layer] == 0)
        {
            y--;
        }
        return y;
    }

    /// <summary>
    /// Cell (x, y) of layer 0 (tiles) or 1 (gems) is removed or loose, so every neighbour it is
    /// linked to in layer + 4 (bit 2 above, 3 right, 4 below, 5 left) that still holds a value
    /// and links back gets the loose flag, bit 6 of layer + 2. A loose cell keeps its old links
    /// while it falls, so a link the neighbour does not return leads into another piece. A
    /// neighbour already falling with its block (bit 6 of layer + 4) keeps the plain target row
    /// that its block set in layer + 2.
    /// </summary>
    public static void FlagLoose(int x, int y, int layer)
    {
        byte links = TetrisBitsHandler.PlayField[x, y, layer + 4];
        for (int bit = 2; bit <= 5; bit++)
        {
            if (!CheckBit(links, bit))
            {
                continue;
            }
            int nx = x + (bit == 3 ? 1 : bit == 5 ? -1 : 0);
            int ny = y + (bit == 2 ? 1 : bit == 4 ? -1 : 0);
            if (nx < 0 || nx > 11 || ny < 0 || ny > 17 || TetrisBitsHandler.PlayField[nx, ny, layer] == 0
                || !CheckBit(TetrisBitsHandler.PlayField[nx, ny, layer + 4], bit < 4 ? bit + 2 : bit - 2)
                || CheckBit(TetrisBitsHandler.PlayField[nx, ny, layer + 4], 6))
            {
                continue;
            }
            if (!CheckBit(TetrisBitsHandler.PlayField[nx, ny, layer + 2], 6))
            {
                TetrisBitsHandler.PlayField[nx, ny, layer + 2] += 64;
            }
        }
    }
}
