/*
 * Copies each selected product of one brand to the drop. The constructor resolves the branded
 * products up front. Execute pulls "dev" through the pitcher block, then copies every product in
 * turn.
 */
using System.Collections.Generic;
using System.Linq;
using RaltaZa.Blocks.Pitcher;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;
using RaltaZa.Blocks.Setups;
using RaltaZa.Logging;

namespace RaltaZa.Runners.CopyToDrop
{
	public class CopyToDropRunner : IRunner
	{
		private readonly ICopyToDropArgs m_Args;
		private readonly IRaltaZaLogger m_Logger;
		private readonly ICopyFilesToDropBlock m_CopyFilesToDropBlock;
		private readonly IPitcherBlock m_PitcherBlock;
		private readonly IEnumerable<IBrandedProduct> m_BrandedProducts;

		public CopyToDropRunner(ICopyToDropArgs args,
			IRaltaZaLogger logger,
			ICopyFilesToDropBlock copyFilesToDropBlock,
			IBrandedProductRepository brandedProductsRepository,
			IPitcherBlock pitcherBlock)
		{
			m_Args = args;
			m_Logger = logger;
			m_CopyFilesToDropBlock = copyFilesToDropBlock;
			m_PitcherBlock = pitcherBlock;

		    // Checked before the lookup below, because Select would otherwise throw on a null
		    // array.
		    if (args.ProductIds == null)
		        throw new System.ArgumentException("ProductIds");

			// ToArray resolves every product now, so a failed lookup stops construction instead of
			// appearing during Execute.
			m_BrandedProducts = args.ProductIds.Select(p => brandedProductsRepository.GetBrandedProduct(p, args.BrandName)).ToArray();
		}

		public void Execute()
		{
			m_PitcherBlock.Pull("dev");
			foreach (var product in m_BrandedProducts)
			{
				m_Logger.Info("{0} is copying", product.DisplayName);

				// Each copy is described by the product together with the parsed args.
				var productDetails = new SetupProductInfo(product, m_Args);

				m_CopyFilesToDropBlock.CopyProduct(productDetails);
			}
		}

		public string Name
		{
			get { return GetType().Name; }
		}
	}
}
