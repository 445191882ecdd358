namespace Docs.Excel
{
	/// <summary>
	/// Multiplies all the numbers given as arguments and returns the product.
	/// </summary>
	class FunctionPRODUCT : Function
	{
		/// <summary>
		/// Provides a basic constructor.
		/// </summary>
		public FunctionPRODUCT(int locationId)
		{
			string[] words =
			{"PRODUCT", "PRODUKT", "PRODUKT", "PRODUCTO",
             "PRODUIT", "PRODOTTO", "PRODUTO"};
			this._ID = 183;
			this._Name = "PRODUCT";
			this.LocalName = words[locationId];
			this._MinPar = 0;
			this._MaxPar = 30;
			this._RetClass = 'V';
			this._ParamClass = new char[this._MaxPar];
			for (int i = 0; i < this._MaxPar; i++)
				this._ParamClass[i] = 'R';
		}
		/// <summary>
		/// Multiplies all the numbers given as arguments and returns the product.
		/// </summary>
		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// With no arguments the loop does not run and the product is 1.
			double result = 1;
			for (int i = 0; i < dblValues.Length; i++)
				result *= dblValues[i];
			return result;
		}
	}
}
