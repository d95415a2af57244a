namespace AlraVia.Customization.Model
{
    /// <summary>
    /// A model-events delegate
    /// </summary>
    public delegate void ModelEventHandler(object sender, ModelEventArgs e);
}
