/*
 * Wraps a two-argument function of doubles so callers can evaluate it through eval(x, y).
 */
namespace GridMethod
{
    public delegate double dlgF(double x, double y);

    public class classFunction_2D
    {
        public dlgF Function { get; set; }
        public double eval(double x, double y) { return Function(x, y); }
        public classFunction_2D(dlgF Function) { this.Function = Function; }
    }
}
