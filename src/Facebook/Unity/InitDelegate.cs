namespace Facebook.Unity
{
    // methods that adhere to the FacebookDelegate signature can be used as a callback to things like Init()
    public delegate void InitDelegate();
}
