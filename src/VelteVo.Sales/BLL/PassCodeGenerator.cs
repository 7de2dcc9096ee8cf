/*
 * Produces an 8-character alphanumeric user passcode that no existing Users record holds, by
 * drawing a candidate and checking it against the given repository.
 */
using System;
using System.Linq;

using EasyList.Data.DAL.Repository.Entity;
using EasyList.Data.DAL.Repository;
using Componax.Utils;

namespace VelteVo.Sales.BLL
{
    internal class PassCodeGenerator
    {
        private IRepository userRepository;

        public PassCodeGenerator(IRepository repository)
        {
            userRepository = repository;
        }

        public string GenerateNewUserPasscode(IRepository userRepository)
        {
            string newUserPasscode = PasswordHelper.GenerateAlphaNumericCode(8);
            Users user = userRepository.Single<Users>(e => e.UserCode == newUserPasscode);
            if (user != null)
            {
                // If the code is already taken, draw a new one and recurse until an unused code
                // turns up.
                return GenerateNewUserPasscode(userRepository);
            }
            return newUserPasscode;
        }
    }
}
