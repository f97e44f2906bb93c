namespace BioMetrixCore
{
    /// <summary>
    /// Empty class with no fields; its constructor does nothing either.
    /// </summary>
    public class UsuarioInformacion
    {
        public UsuarioInformacion()
        {
        }
    }
}
