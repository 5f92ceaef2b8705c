namespace Model45
{
    /// <summary>
    /// Where a column of Summary.out lies in each row: its first character and its width.
    /// </summary>
    class HeaderLocation
    {
        public int x;
        public int width;
    }
}
